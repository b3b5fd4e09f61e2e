using UiKit.Base;

namespace UiKit.Action
{
    /// <summary>
    /// Opens the link an href action carries.
    /// </summary>
    public interface IActionHrefInteractor : IInteractor
    {
    }
}
