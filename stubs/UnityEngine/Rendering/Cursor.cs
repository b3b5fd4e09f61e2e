// Stand-in for the engine's UnityEngine.Cursor: holds whether the system pointer is shown and locked; there is no window to show it in.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }
}
