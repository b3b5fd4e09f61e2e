// Stand-in for the XR Interaction Toolkit's UnityEngine.XR.Interaction.Toolkit.XRInteractorLineVisual: the drawn ray; draws nothing.
namespace UnityEngine.XR.Interaction.Toolkit
{
    public class XRInteractorLineVisual : MonoBehaviour
    {
    }
}
