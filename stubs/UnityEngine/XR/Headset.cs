// Stand-in for a headset with two hand controllers (a device, not rebuilt): the host switches it on and off and poses the head and hands.
using System;
using System.Linq;

namespace UnityEngine.XR
{
    /// <summary>
    /// For the host. While on, it has three devices: the head at the eye and head nodes, and a controller at each hand node.
    /// Switching it on makes new devices, in their resting poses; devices from an earlier switch-on stay invalid.
    /// </summary>
    public static class Headset
    {
        internal sealed class Device
        {
            public string name;
            public string manufacturer = "Stand-in";
            public InputDeviceCharacteristics characteristics;
            public XRNode[] nodes;
            public Vector3 position;
            public Quaternion rotation = Quaternion.identity;

            public bool IsHead => nodes.Contains(XRNode.Head);
        }

        internal static Device[] Devices { get; private set; } = Array.Empty<Device>();

        public static bool isOn => Devices.Length > 0;

        internal static bool Has(Device device) => Array.IndexOf(Devices, device) >= 0;

        public static void Switch(bool on)
        {
            if (on == isOn) return;
            Devices = !on ? Array.Empty<Device>() : new[]
            {
                new Device {name = "Headset", characteristics = InputDeviceCharacteristics.HeadMounted | InputDeviceCharacteristics.TrackedDevice,
                    nodes = new[] {XRNode.LeftEye, XRNode.RightEye, XRNode.CenterEye, XRNode.Head}},
                new Device {name = "Left Controller", nodes = new[] {XRNode.LeftHand}, position = new Vector3(-0.2f, -0.4f, 0.3f),
                    characteristics = InputDeviceCharacteristics.HeldInHand | InputDeviceCharacteristics.TrackedDevice | InputDeviceCharacteristics.Controller | InputDeviceCharacteristics.Left},
                new Device {name = "Right Controller", nodes = new[] {XRNode.RightHand}, position = new Vector3(0.2f, -0.4f, 0.3f),
                    characteristics = InputDeviceCharacteristics.HeldInHand | InputDeviceCharacteristics.TrackedDevice | InputDeviceCharacteristics.Controller | InputDeviceCharacteristics.Right}
            };
        }

        /// <summary>Turns the device at the node (the head or a hand) to the rotation.</summary>
        public static void Turn(XRNode node, Quaternion rotation)
        {
            var device = Devices.FirstOrDefault(d => d.nodes.Contains(node)) ?? throw new InvalidOperationException("the headset is off");
            device.rotation = rotation;
        }
    }
}
