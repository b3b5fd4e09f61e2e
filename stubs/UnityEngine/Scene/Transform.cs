// Stand-in for the engine's scene model: Transform, the parent/child tree with local pose and world-space math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public int childCount => children.Count;

        public virtual Vector3 localPosition
        {
            get => localPositionValue;
            set => localPositionValue = value;
        }

        public Quaternion localRotation
        {
            get => localRotationValue;
            set => localRotationValue = value.normalized;
        }

        public Vector3 localScale
        {
            get => localScaleValue;
            set => localScaleValue = value;
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>Scale relative to the world, ignoring the skew that rotated non-uniform parents give.</summary>
        internal Vector3 lossyScale =>
            parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point)
        {
            var inParent = localPosition + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRotationValue) * (inParent - localPosition), localScaleValue);
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>With worldPositionStays the world pose and scale are kept and the local values change.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform)) return;
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("SetParent: " + p.name + " is a descendant of " + name);
                return;
            }
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                localScale = p == null ? worldScale : Divide(worldScale, p.lossyScale);
                rotation = worldRotation;
                position = worldPosition;
            }
            SceneLoop.Sync(owner);
        }

        /// <summary>Relinks without keeping the world pose and without callbacks.</summary>
        internal void SetParentRaw(Transform p)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else SceneLoop.roots.Remove(owner);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            else if (!owner.isAsset && !owner.destroyed) SceneLoop.roots.Add(owner);
        }

        internal bool IsChildOf(Transform ancestor)
        {
            for (var t = this; t != null; t = t.parentTransform)
            {
                if (ReferenceEquals(t, ancestor)) return true;
            }
            return false;
        }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];

        public int GetSiblingIndex() =>
            parentTransform != null ? parentTransform.children.IndexOf(this) : SceneLoop.roots.IndexOf(owner);

        /// <summary>A child by name, or a descendant by a path of names joined with '/'.</summary>
        public Transform Find(string n)
        {
            var current = this;
            foreach (var part in n.Split('/'))
            {
                current = current.children.Find(c => c.owner.name == part);
                if (current == null) return null;
            }
            return current;
        }

        /// <summary>
        /// The loop runs over a snapshot of the children, so reparenting or adding children during
        /// it changes nothing, unlike Unity's enumerator, which reads the live child list by index
        /// on each step.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal virtual void CopyLocalFrom(Transform source)
        {
            localPositionValue = source.localPositionValue;
            localRotationValue = source.localRotationValue;
            localScaleValue = source.localScaleValue;
        }

        private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Divide(a.x, b.x), Divide(a.y, b.y), Divide(a.z, b.z));

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;
    }
}
