// Stand-in for the engine's UnityEngine.XR.XRSettings: a device is active while the headset stand-in is on; enabled holds what is set.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }

        public static bool isDeviceActive => Headset.isOn;
    }
}
