/*
 * Toggles an active colour flag through SetActiveColorVR.
 */
namespace UiKit.Overlay.Action
{
    public interface IChangeActiveWorld
    {
        void SetActiveColorVR(bool active);
    }
}
