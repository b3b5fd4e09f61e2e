namespace UiKit.Base
{
    /// <summary>
    /// Marks an action a view dispatches to its presenter; presenters route intents by runtime type.
    /// </summary>
    public interface IIntent
    {
    }
}
