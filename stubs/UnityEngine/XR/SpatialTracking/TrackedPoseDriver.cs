// Stand-in for the legacy input helpers' UnityEngine.SpatialTracking.TrackedPoseDriver: moves its object as the head of the headset stand-in.
using UnityEngine.XR;

namespace UnityEngine.SpatialTracking
{
    public class TrackedPoseDriver : MonoBehaviour
    {
        /// <summary>RotationAndPosition is the value a fresh driver starts with.</summary>
        public enum TrackingType
        {
            RotationAndPosition,
            RotationOnly,
        }

        public TrackingType trackingType { get; set; }

        private void Update()
        {
            var head = InputDevices.GetDeviceAtXRNode(XRNode.CenterEye);
            if (head.TryGetFeatureValue(CommonUsages.centerEyeRotation, out Quaternion rotation))
                transform.localRotation = rotation;
            if (trackingType != TrackingType.RotationOnly && head.TryGetFeatureValue(CommonUsages.centerEyePosition, out Vector3 position))
                transform.localPosition = position;
        }
    }
}
