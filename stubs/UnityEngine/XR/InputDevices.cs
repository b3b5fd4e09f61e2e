// Stand-in for the engine's XR input (UnityEngine.XR.InputDevices, InputDevice, XRNode): the devices of the headset stand-in, while it is on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.XR
{
    /// <summary>
    /// Only the eye, head and hand nodes exist here; Unity's XRNode also has GameController,
    /// TrackingReference and HardwareTracker.
    /// </summary>
    public enum XRNode
    {
        LeftEye,
        RightEye,
        CenterEye,
        Head,
        LeftHand,
        RightHand,
    }

    /// <summary>
    /// Only the flags the headset devices use are declared here; Unity's enum also has others, such
    /// as Camera, HandTracking and EyeTracking, at the bits left out.
    /// </summary>
    [Flags]
    public enum InputDeviceCharacteristics : uint
    {
        None = 0,
        HeadMounted = 1 << 0,
        HeldInHand = 1 << 2,
        TrackedDevice = 1 << 5,
        Controller = 1 << 6,
        Left = 1 << 8,
        Right = 1 << 9,
    }

    /// <summary>A device of the headset; valid while the headset that made it is on. The default one is never valid.</summary>
    public struct InputDevice
    {
        private readonly Headset.Device device;

        internal InputDevice(Headset.Device device) => this.device = device;

        public bool isValid => device != null && Headset.Has(device);
        public string name => isValid ? device.name : null;
        public string manufacturer => isValid ? device.manufacturer : null;
        public InputDeviceCharacteristics characteristics => isValid ? device.characteristics : InputDeviceCharacteristics.None;

        /// <summary>The head answers its eye and device positions; a hand its device position.</summary>
        public bool TryGetFeatureValue(InputFeatureUsage<Vector3> usage, out Vector3 value)
        {
            var known = isValid && (usage.name == CommonUsages.devicePosition.name || usage.name == CommonUsages.centerEyePosition.name && device.IsHead);
            value = known ? device.position : default;
            return known;
        }

        public bool TryGetFeatureValue(InputFeatureUsage<Quaternion> usage, out Quaternion value)
        {
            var known = isValid && (usage.name == CommonUsages.deviceRotation.name || usage.name == CommonUsages.centerEyeRotation.name && device.IsHead);
            value = known ? device.rotation : Quaternion.identity;
            return known;
        }
    }

    public static class InputDevices
    {
        public static void GetDevices(List<InputDevice> inputDevices)
        {
            if (inputDevices == null) throw new ArgumentNullException(nameof(inputDevices));
            inputDevices.Clear();
            inputDevices.AddRange(Headset.Devices.Select(d => new InputDevice(d)));
        }

        public static InputDevice GetDeviceAtXRNode(XRNode node) => new InputDevice(Headset.Devices.FirstOrDefault(d => d.nodes.Contains(node)));

        public static void GetDevicesAtXRNode(XRNode node, List<InputDevice> inputDevices)
        {
            if (inputDevices == null) throw new ArgumentNullException(nameof(inputDevices));
            inputDevices.Clear();
            inputDevices.AddRange(Headset.Devices.Where(d => d.nodes.Contains(node)).Select(d => new InputDevice(d)));
        }
    }
}
