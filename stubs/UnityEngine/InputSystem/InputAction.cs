// Stand-in for UnityEngine.InputSystem: an action reads what the host's keyboard and mouse give it
// (Set); until then it is bound to no device, so it stays disabled and reads its default.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        public Type valueType { get; }

        public InputControl(Type valueType)
        {
            this.valueType = valueType;
        }
    }

    public sealed class InputAction
    {
        private object value;

        public bool enabled { get; private set; }
        public IReadOnlyList<InputControl> controls { get; private set; } = Array.Empty<InputControl>();
        public InputControl activeControl { get; private set; }

        public event Action<CallbackContext> performed;

        public TValue ReadValue<TValue>() where TValue : struct => value is TValue typed ? typed : default;

        /// <summary>For the host: the value the device's control now reads.</summary>
        public void Set<TValue>(TValue newValue) where TValue : struct
        {
            value = newValue;
            enabled = true;
            activeControl = new InputControl(typeof(TValue));
            controls = new[] {activeControl};
        }

        /// <summary>What a handler learns about the input that performed the action.</summary>
        public struct CallbackContext
        {
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; } = new InputAction();
    }
}
