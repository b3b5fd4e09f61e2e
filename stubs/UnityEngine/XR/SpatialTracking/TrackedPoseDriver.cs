// Stand-in for the legacy input helpers' UnityEngine.SpatialTracking.TrackedPoseDriver: holds its tracking type; with no device it moves nothing.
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
    }
}
