/*
 * Two minimap image types, with explicit values 0 and 1.
 */
namespace UiKit.Minimap
{
    public enum MinimapImageType
    {
        Small = 0,
        Large = 1
    }
}
