/*
 * While Perspective is set and a camera marker is injected, scales a target transform uniformly by
 * its distance to the camera. The scale is 0.15 at 1.5 units or closer and 0.45 at 4.8 or farther,
 * linear in between through PerspectiveText.Perspective.
 */
namespace UiKit.Overlay
{
    using UiKit.Overlay.FontSize;
    using UiKit.Utils;
    using UiKit.Zenject;
    using UnityEngine;
    using global::Zenject;

    public class PerspectiveImage : MonoBehaviour, INeedInjectBeforeUse
    {
        [SerializeField]
        private Transform target;
        public bool Perspective;
        /// <summary>
        /// The last distance used for scaling; it starts at 0.
        /// </summary>
        private float cashDistance;
        [Inject] private CameraMarker cameraMarker;
        private const float perspectiveMinScale = 0.15f;
        private const float perspectiveMinDistance = 1.5f;
        
        private const float perspectiveMaxScale = 0.45f;
        private const float perspectiveMaxDistance = 4.8f;

        private void Update()
        {
            if (this.Perspective && this.cameraMarker != null)
            {
                float distance = Vector3.Distance(this.transform.position, this.cameraMarker.gameObject.transform.position);
                // Skips the rescale when the distance has not changed since the last one used.
                if (Mathf.Abs(distance - this.cashDistance) < float.Epsilon)
                    return;
                this.cashDistance = distance;
                float scale = PerspectiveText.Perspective(distance, perspectiveMinScale, perspectiveMinDistance, perspectiveMaxScale, perspectiveMaxDistance);
                target.localScale = scale*Vector3.one;
            }
        }
    }
}
