/*
 * Minimal view contract with show and hide operations.
 */
namespace UiKit.Base
{
    public interface IView
    {
        void Show();
        void Hide();
    }
}
