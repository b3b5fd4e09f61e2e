/*
 * Two display modes, VrMode and TvMode.
 */
namespace UiKit.VR
{
    public enum DisplayMode
    {
        VrMode,
        TvMode
    }
}
