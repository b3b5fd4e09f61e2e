namespace UiKit.Base
{
    /// <summary>
    /// Marks a presenter's link to the use cases; each screen's interactor interface derives from it.
    /// </summary>
    public interface IInteractor
    {
    }
}
