// Stand-in for the XR Interaction Toolkit's UnityEngine.XR.Interaction.Toolkit.XRController: a hand controller that follows its device's pose.
namespace UnityEngine.XR.Interaction.Toolkit
{
    public class XRController : MonoBehaviour
    {
        [SerializeField] private XRNode controllerNode = XRNode.RightHand;

        public InputDevice inputDevice => InputDevices.GetDeviceAtXRNode(controllerNode);

        /// <summary>Copies the device's position and rotation to the transform; without a device it leaves it alone.</summary>
        protected virtual void Update()
        {
            if (inputDevice.TryGetFeatureValue(CommonUsages.devicePosition, out Vector3 position))
                transform.localPosition = position;
            if (inputDevice.TryGetFeatureValue(CommonUsages.deviceRotation, out Quaternion rotation))
                transform.localRotation = rotation;
        }

        protected virtual void OnBeforeRender()
        {
        }
    }
}
