// Stand-in for UnityEngine.Events: the events widgets raise; Invoke runs the handlers joined in the
// inspector (serialized, so a clone's events call the clone's objects), then the listeners added from code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A handler joined in the inspector: the target's public method, given the event's value or a fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;

        internal void Invoke(object value)
        {
            var given = argument ?? value;
            var method = target.GetType().GetMethods()
                .Where(m => m.Name == methodName && !m.IsGenericMethodDefinition && m.GetParameters().Length <= (given == null ? 0 : 1))
                .OrderByDescending(m => m.GetParameters().Length).First();
            method.Invoke(target, method.GetParameters().Select(p => Convert.ChangeType(given, p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        }
    }

    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>What the inspector does: joins the target's public method to the event, with a fixed argument or none.</summary>
        public void AddPersistentListener(Object target, string methodName, string argument = null) =>
            m_PersistentCalls.Add(new PersistentCall {target = target, methodName = methodName, argument = argument});

        protected void InvokePersistent(object value)
        {
            foreach (var call in m_PersistentCalls) call.Invoke(value);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;
        public void RemoveListener(UnityAction call) => listeners -= call;

        public void Invoke()
        {
            InvokePersistent(null);
            listeners?.Invoke();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call) => listeners += call;
        public void RemoveListener(UnityAction<T0> call) => listeners -= call;

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            listeners?.Invoke(arg0);
        }
    }
}
