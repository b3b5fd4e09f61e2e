// Stand-in for the engine's UnityEngine.XR.XRSettings: no headset is ever active; enabled holds what is set.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }

        public static bool isDeviceActive => false;
    }
}
