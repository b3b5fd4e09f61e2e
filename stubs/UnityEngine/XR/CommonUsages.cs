// Stand-in for the engine's XR input usages (UnityEngine.XR.CommonUsages, InputFeatureUsage<T>): named keys for device features.
namespace UnityEngine.XR
{
    public struct InputFeatureUsage<T>
    {
        public InputFeatureUsage(string usageName) => name = usageName;

        public string name { get; }
    }

    public static class CommonUsages
    {
        public static readonly InputFeatureUsage<Vector3> devicePosition = new InputFeatureUsage<Vector3>("DevicePosition");
        public static readonly InputFeatureUsage<Quaternion> deviceRotation = new InputFeatureUsage<Quaternion>("DeviceRotation");
        public static readonly InputFeatureUsage<Vector3> centerEyePosition = new InputFeatureUsage<Vector3>("CenterEyePosition");
        public static readonly InputFeatureUsage<Quaternion> centerEyeRotation = new InputFeatureUsage<Quaternion>("CenterEyeRotation");
    }
}
