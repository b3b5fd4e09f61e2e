// Stand-in for the engine's scene model: GameObject, a named node holding a Transform and components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        private Transform transformValue;
        private bool activeValue = true;
        private List<Action> destroyedCallbacks;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, components != null && components.Contains(typeof(RectTransform)), false)
        {
            foreach (var type in components ?? Type.EmptyTypes) AddComponent(type);
        }

        internal GameObject(string name, bool rect, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transformValue = rect ? new RectTransform() : new Transform();
            transformValue.owner = this;
            components.Add(transformValue);
            if (!asset) SceneLoop.roots.Add(this);
        }

        public Transform transform => transformValue;
        public GameObject gameObject => this;
        public bool activeSelf => activeValue;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transformValue; t != null; t = t.parentTransform)
                {
                    // A destroyed object reads as inactive here; Unity throws
                    // MissingReferenceException when a destroyed object is read.
                    if (!t.owner.activeValue || t.owner.destroyed) return false;
                }
                return true;
            }
        }

        /// <summary>In the scene (not a prefab asset), active up to the root and not destroyed: it gets its callbacks.</summary>
        internal bool IsLive => activeInHierarchy && !transformValue.root.owner.isAsset;

        public void SetActive(bool value)
        {
            // SetActive on a destroyed object returns silently here; Unity throws
            // MissingReferenceException.
            if (activeValue == value || destroyed) return;
            activeValue = value;
            SceneLoop.Sync(this);
        }

        internal void SetActiveRaw(bool value) => activeValue = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the required components first, fills null serialized fields, then runs Awake/OnEnable if the object is live.</summary>
        public Component AddComponent(Type componentType)
        {
            var component = AddComponentRaw(componentType);
            if (component == null || component is Transform) return component;
            SerializedFields.Fill(component);
            if (component is MonoBehaviour behaviour) SceneLoop.Sync(behaviour);
            return component;
        }

        internal Component AddComponentRaw(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a concrete component type");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) UseRectTransform();
                return transformValue;
            }
            var unique = UniqueBase(type);
            if (unique != null && components.Any(unique.IsInstanceOfType))
            {
                Debug.LogError("AddComponent: " + name + " already has a " + unique.Name + ", which allows only one");
                return null;
            }
            foreach (var required in RequiredTypes(type))
            {
                if (GetComponent(required) == null) AddComponent(required);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            return component;
        }

        internal static IEnumerable<Type> RequiredTypes(Type type) =>
            type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>()
                .SelectMany(r => new[] {r.m_Type0, r.m_Type1, r.m_Type2}).Where(t => t != null);

        private static Type UniqueBase(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.IsDefined(typeof(DisallowMultipleComponent), false)) return t;
            }
            return null;
        }

        /// <summary>Swaps the plain Transform for a RectTransform, keeping its place, children and local pose.</summary>
        internal void UseRectTransform()
        {
            if (transformValue is RectTransform) return;
            var old = transformValue;
            var rect = new RectTransform {owner = this};
            rect.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
            {
                var siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = rect;
            }
            foreach (var child in old.children)
            {
                child.parentTransform = rect;
                rect.children.Add(child);
            }
            old.children.Clear();
            rect.localRotation = old.localRotation;
            rect.localScale = old.localScale;
            rect.localPosition = old.localPosition;
            components[0] = rect;
            transformValue = rect;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            // On a destroyed object every component is marked destroyed, so this returns null
            // here; Unity throws MissingReferenceException instead.
            foreach (var component in components)
            {
                if (component is T found && !component.destroyed) return found;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var component in components)
            {
                if (type.IsInstanceOfType(component) && !component.destroyed) return component;
            }
            return null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (var go in Subtree(includeInactive))
            {
                var found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Subtree(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transformValue; t != null; t = t.parentTransform)
            {
                if (!t.owner.activeInHierarchy) continue;
                var found = t.owner.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>This object and its descendants, depth first, parents before children.</summary>
        internal List<GameObject> Subtree(bool includeInactive = true)
        {
            var result = new List<GameObject>();
            if (includeInactive || activeInHierarchy) Collect(this, includeInactive, result);
            return result;
        }

        private static void Collect(GameObject go, bool includeInactive, List<GameObject> result)
        {
            result.Add(go);
            foreach (var child in go.transformValue.children.ToArray())
            {
                if (includeInactive || child.owner.activeValue) Collect(child.owner, includeInactive, result);
            }
        }

        internal void WhenDestroyed(Action callback)
        {
            if (destroyed)
            {
                callback();
                return;
            }
            (destroyedCallbacks ??= new List<Action>()).Add(callback);
        }

        internal void RaiseDestroyed()
        {
            var callbacks = destroyedCallbacks;
            destroyedCallbacks = null;
            if (callbacks == null) return;
            foreach (var callback in callbacks)
            {
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
