using UiKit.Base;

namespace UiKit.Action
{
    /// <summary>
    /// Moves the spectator to the point a goto action names.
    /// </summary>
    public interface IActionGotoInteractor : IInteractor
    {
    }
}
