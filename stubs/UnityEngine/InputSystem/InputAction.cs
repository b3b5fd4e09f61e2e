// Stand-in for UnityEngine.InputSystem: actions bound to no device, so they stay disabled, read their defaults and are never performed.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        public Type valueType { get; }
    }

    public sealed class InputAction
    {
        public bool enabled { get; }
        public IReadOnlyList<InputControl> controls { get; } = Array.Empty<InputControl>();
        public InputControl activeControl { get; }

        public event Action<CallbackContext> performed;

        public TValue ReadValue<TValue>() where TValue : struct => default;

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
