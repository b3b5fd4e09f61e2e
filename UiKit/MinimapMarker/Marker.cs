/*
 * Places and turns a UI marker from a normalized position and an angle. The position is scaled per
 * axis by a basis, which can change without moving the marker's normalized spot.
 */
using UnityEngine;

namespace UiKit.MinimapMarker
{
    public class Marker : MonoBehaviour
    {
        public Vector2 Position
        {
            set => SelfTransform.anchoredPosition = value * basis;
        }
        
        // Угол в градусах
        public float Rotation
        {
            // Negated so that a positive angle turns the marker clockwise on screen.
            set => SelfTransform.localRotation = Quaternion.Euler(0f, 0f, -value);
        }
        
        private RectTransform selfTransform;
        
        private Vector2 basis = Vector2.one;

        private RectTransform SelfTransform
        {
            get
            {
                if (selfTransform != null) return selfTransform;
                
                selfTransform = (RectTransform)transform;
                return selfTransform;
            }
        }
        
        public void SetBasis(Vector2 value)
        {
            if (Mathf.Abs(value.x - basis.x) < float.Epsilon && Mathf.Abs(value.y - basis.y) < float.Epsilon)
                return;

            // Dividing by the old basis recovers the normalized position, so (200, 150) over (400,
            // 300) gives (0.5, 0.5), which is then reapplied under the new basis.
            var oldPosition = SelfTransform.anchoredPosition / basis;
            basis = value;
            Position = oldPosition;
        }
    }
}
