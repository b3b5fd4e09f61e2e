// Stand-in for the XR Interaction Toolkit's UnityEngine.XR.Interaction.Toolkit.XRController: a hand controller that never finds its device.
namespace UnityEngine.XR.Interaction.Toolkit
{
    /// <summary>Update and OnBeforeRender would copy the device pose to the transform; with no device they leave it alone.</summary>
    public class XRController : MonoBehaviour
    {
        public InputDevice inputDevice => default;

        protected virtual void Update()
        {
        }

        protected virtual void OnBeforeRender()
        {
        }
    }
}
