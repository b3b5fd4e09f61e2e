// Stand-in for the engine's XR input (UnityEngine.XR.InputDevices, InputDevice, XRNode): no XR device is ever connected.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR
{
    public enum XRNode
    {
        CenterEye,
    }

    [Flags]
    public enum InputDeviceCharacteristics : uint
    {
        None = 0,
    }

    /// <summary>The only device there is is the invalid one: no name, no usages, every feature read fails.</summary>
    public struct InputDevice
    {
        public bool isValid => false;
        public string name => null;
        public string manufacturer => null;
        public InputDeviceCharacteristics characteristics => InputDeviceCharacteristics.None;

        public bool TryGetFeatureValue(InputFeatureUsage<Vector3> usage, out Vector3 value)
        {
            value = default;
            return false;
        }
    }

    public static class InputDevices
    {
        public static void GetDevices(List<InputDevice> inputDevices)
        {
            if (inputDevices == null) throw new ArgumentNullException(nameof(inputDevices));
            inputDevices.Clear();
        }

        public static InputDevice GetDeviceAtXRNode(XRNode node) => default;

        public static void GetDevicesAtXRNode(XRNode node, List<InputDevice> inputDevices)
        {
            if (inputDevices == null) throw new ArgumentNullException(nameof(inputDevices));
            inputDevices.Clear();
        }
    }
}
