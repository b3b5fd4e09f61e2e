/*
 * Resizes a TextMeshPro label by its distance to the camera marker. The distance is mapped
 * linearly to a width between minWidth and maxWidth, and the font size object turns that width
 * into a font size, which is truncated to a whole number. Scaling runs on enable and every frame,
 * but only when perspective is on, a size object is set and the camera marker has been injected.
 */
namespace UiKit.Overlay
{
    using UiKit.Overlay.FontSize;
    using UiKit.Utils;
    using UiKit.Zenject;
    using UnityEngine;
    using global::Zenject;

    public class PerspectiveText : MonoBehaviour, INeedInjectBeforeUse
    {
        [SerializeField]
        private TMPro.TextMeshProUGUI text;
        [SerializeField]
        private FontSizeScriptableObject fontSize;
        [SerializeField]
        private bool perspective;
        [SerializeField]
        public float minWidth = 0.02f;
        [SerializeField]
        public float minDistance = 1.5f;
        [SerializeField]
        public float maxWidth = 0.045f;
        [SerializeField]
        public float maxDistance = 4.8f;
        private float cashDistance;
        [Inject] private CameraMarker cameraMarker;

        /// <summary>
        /// Perspective is turned on only with a non-null size object; otherwise it is switched off
        /// and the previous size object stays in place.
        /// </summary>
        public void SetPerspective(bool perspective, FontSizeScriptableObject fontSize)
        {
            if (perspective && fontSize != null)
            {
                this.perspective = true;
                this.fontSize = fontSize;
                
            }
            else
            {
                this.perspective = false;
            }
        }

        public void SetWidth(float min, float max)
        {
            this.minWidth = min;
            this.maxWidth = max;
        }

        /// <summary>
        /// Linear interpolation clamped at both ends; with the defaults, 0.02 at 1.5 and 0.045 at
        /// 4.8, a distance of 3.15 gives 0.0325.
        /// </summary>
        public static float Perspective(float distance, float minValue, float minDistance, float maxValue, float maxDistance)
        {
            if (distance <= minDistance)
                return minValue;
            if (distance >= maxDistance)
                return maxValue;
            float a = (minValue - maxValue) / (minDistance - maxDistance);
            float b = maxValue - a * maxDistance;
            return a * distance + b;
        }

        void Update()
        {
            Perspective();
        }

        private void OnEnable()
        {
            Perspective();
        }

        private void Perspective()
        {
            if (this.perspective && this.fontSize != null && this.cameraMarker != null)
            {
                float distance = Vector3.Distance(this.transform.position, this.cameraMarker.gameObject.transform.position);

                int size = (int)this.fontSize.Get(Perspective(distance, minWidth, minDistance, maxWidth, maxDistance));
                // Writes only when the truncated size differs from the current truncated size.
                if ((int)this.text.fontSize != size)
                    this.text.fontSize = size;
            }
        }
    }
}
