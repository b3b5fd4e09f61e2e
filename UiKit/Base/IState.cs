namespace UiKit.Base
{
    /// <summary>
    /// Marks a snapshot a presenter publishes for its view.
    /// </summary>
    public interface IState
    {
    }
}
