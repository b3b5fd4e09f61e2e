namespace UiKit.Navigator
{
    /// <summary>
    /// Navigator of the loading screen shown while a tour launches.
    /// </summary>
    public interface ILoadingNavigator
    {
    }
}
