/*
 * Toggles an active colour flag through SetActiveColorTV.
 */
namespace UiKit.Overlay.Action
{
    public interface IChangeActiveMouse
    {
        void SetActiveColorTV(bool active);
    }
}
