namespace UiKit.Zenject
{
    /// <summary>
    /// Marks a component inside a view that the view provider injects along with the view, inactive or not.
    /// </summary>
    public interface INeedInjectBeforeUse
    {
    }
}
