// Stand-in for the engine's scene model: Component (a part of a GameObject) and Behaviour (one that can be enabled).
namespace UnityEngine
{
    /// <summary>Base of everything attached to a GameObject; subclasses need only a parameterless constructor.</summary>
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;

        public override string name
        {
            get => owner != null ? owner.name : base.name;
            set
            {
                if (owner != null) owner.name = value;
                else base.name = value;
            }
        }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(System.Type type) => owner.GetComponent(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    /// <summary>A component that can be switched off; a MonoBehaviour gets OnEnable/OnDisable when it is.</summary>
    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour behaviour) SceneLoop.Sync(behaviour);
            }
        }

        public bool isActiveAndEnabled => enabledValue && owner != null && owner.activeInHierarchy;

        internal void SetEnabledRaw(bool value) => enabledValue = value;
    }
}
