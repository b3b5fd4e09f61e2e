/*
 * Mouse enter, stay and exit callbacks for highlightable objects.
 */
namespace UiKit.Highlighting
{
    public interface IHighlightingObject
    {
        void OnMouseEnter();
        void OnMouseStay();
        void OnMouseExit();
    }
}
