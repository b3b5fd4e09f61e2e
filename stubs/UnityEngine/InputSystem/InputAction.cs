// Stand-in for UnityEngine.InputSystem: actions bound to no device, so they stay disabled and read their defaults.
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

        public TValue ReadValue<TValue>() where TValue : struct => default;
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; } = new InputAction();
    }
}
