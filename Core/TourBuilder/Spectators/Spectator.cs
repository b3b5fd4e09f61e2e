using UnityEngine;

namespace Core.TourBuilder.Spectators
{
    /// <summary>
    /// Where the viewer stands in the tour and where they look; a rig attached to it follows.
    /// </summary>
    public class Spectator : MonoBehaviour
    {
        public Vector3 Position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion Rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        public void AttachToMe(Transform rig)
        {
            rig.SetParent(transform, false);
            rig.localPosition = Vector3.zero;
            rig.localRotation = Quaternion.identity;
        }
    }
}
