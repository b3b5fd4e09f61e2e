// Stand-in for the engine's scene model: RectTransform, a Transform placed by anchors inside its parent's rect.
namespace UnityEngine
{
    /// <summary>
    /// Holds anchors, pivot, size delta and anchored position; rect and localPosition are computed from them
    /// and the parent's rect, as the engine does (a non-rect parent counts as a zero-size rect at its origin).
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        private Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        private Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        private Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        private Vector2 sizeDeltaValue = new Vector2(100f, 100f);
        private Vector2 anchoredPositionValue;
        private float localZ;

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get => anchoredPositionValue;
            set => anchoredPositionValue = value;
        }

        public Vector2 pivot
        {
            get => pivotValue;
            set => pivotValue = value;
        }

        public Vector2 anchorMin
        {
            get => anchorMinValue;
            set => SetDimensions(ref anchorMinValue, value);
        }

        public Vector2 anchorMax
        {
            get => anchorMaxValue;
            set => SetDimensions(ref anchorMaxValue, value);
        }

        public Vector2 sizeDelta
        {
            get => sizeDeltaValue;
            set => SetDimensions(ref sizeDeltaValue, value);
        }

        public Rect rect
        {
            get
            {
                var size = sizeDeltaValue + (anchorMaxValue - anchorMinValue) * ParentRect.size;
                return new Rect(-pivotValue.x * size.x, -pivotValue.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPositionValue - sizeDeltaValue * pivotValue;
            set
            {
                var offset = value - offsetMin;
                sizeDelta = sizeDeltaValue - offset;
                anchoredPositionValue += offset * (Vector2.one - pivotValue);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPositionValue + sizeDeltaValue * (Vector2.one - pivotValue);
            set
            {
                var offset = value - offsetMax;
                sizeDelta = sizeDeltaValue + offset;
                anchoredPositionValue += offset * pivotValue;
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                var xy = AnchorReference + anchoredPositionValue;
                return new Vector3(xy.x, xy.y, localZ);
            }
            set
            {
                anchoredPositionValue = new Vector2(value.x, value.y) - AnchorReference;
                localZ = value.z;
            }
        }

        /// <summary>Sets the size along one axis, whatever the anchors add from the parent.</summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var i = (int)axis;
            var delta = sizeDeltaValue;
            delta[i] = size - ParentRect.size[i] * (anchorMaxValue[i] - anchorMinValue[i]);
            sizeDelta = delta;
        }

        private Rect ParentRect => parentTransform is RectTransform p ? p.rect : Rect.zero;

        /// <summary>The point the anchored position is measured from, in the parent's local space.</summary>
        private Vector2 AnchorReference
        {
            get
            {
                var parentRect = ParentRect;
                var anchor = anchorMinValue + (anchorMaxValue - anchorMinValue) * pivotValue;
                return parentRect.position + parentRect.size * anchor;
            }
        }

        private void SetDimensions(ref Vector2 field, Vector2 value)
        {
            if (field == value) return;
            field = value;
            if (owner != null) SceneLoop.SendToEnabled(owner, "OnRectTransformDimensionsChange");
        }

        internal override void CopyLocalFrom(Transform source)
        {
            base.CopyLocalFrom(source);
            if (!(source is RectTransform r)) return;
            anchorMinValue = r.anchorMinValue;
            anchorMaxValue = r.anchorMaxValue;
            pivotValue = r.pivotValue;
            sizeDeltaValue = r.sizeDeltaValue;
            anchoredPositionValue = r.anchoredPositionValue;
            localZ = r.localZ;
        }
    }
}
