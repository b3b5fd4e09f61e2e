// Stand-in for the engine's scene model: the Object statics that clone, destroy and find scene objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        /// <summary>A clone placed as the original is in the world, with no parent.</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, null);

        /// <summary>A clone under the parent, keeping the original's local pose.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Clone(original, parent, instantiateInWorldSpace, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, true, (position, rotation));

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, true, (position, rotation));

        /// <summary>At the end of the frame: OnDisable and OnDestroy run, the object leaves its parent, then it compares equal to null.</summary>
        public static void Destroy(Object obj) => SceneLoop.Destroy(obj);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        /// <summary>Scene objects and components of the type, in hierarchy order; prefab assets are not in the scene.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var found = new List<T>();
            foreach (var go in SceneLoop.AllObjects(includeInactive))
            {
                if (go is T self) found.Add(self);
                found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            }
            return found.ToArray();
        }

        private static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3 position, Quaternion rotation)? pose)
        {
            if (ReferenceEquals(original, null) || original.destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>();
            var clone = SerializedFields.CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            var t = clone.transform;
            var from = source.transform;
            if (parent != null) t.SetParentRaw(parent);
            if (pose != null)
            {
                t.rotation = pose.Value.rotation;
                t.position = pose.Value.position;
            }
            else if (worldSpace)
            {
                t.localScale = Vector3.Scale(from.lossyScale, Inverse(parent != null ? parent.lossyScale : Vector3.one));
                t.rotation = from.rotation;
                t.position = from.position;
            }
            SceneLoop.Sync(clone);
            return map[original];
        }

        private static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                SerializedFields.CopyFields(original, copy, null);
            }
            else
            {
                // Assets other than ScriptableObjects are copied with MemberwiseClone, so any
                // field holding a reference, such as an array, is shared with the original.
                // Unity's Instantiate gives the copy its own asset data.
                copy = (Object)original.MemberwiseClone();
                copy.destroyed = false;
            }
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject)
            {
                SceneLoop.Send(copy, "Awake");
                SceneLoop.Send(copy, "OnEnable");
            }
            return copy;
        }

        private static Vector3 Inverse(Vector3 v) =>
            new Vector3(v.x == 0f ? 0f : 1f / v.x, v.y == 0f ? 0f : 1f / v.y, v.z == 0f ? 0f : 1f / v.z);
    }
}
