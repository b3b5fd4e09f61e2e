// Stand-in for the XR Interaction Toolkit's UnityEngine.XR.Interaction.Toolkit.XRInteractorLineVisual: the drawn ray; holds its colours, draws nothing.
namespace UnityEngine.XR.Interaction.Toolkit
{
    public class XRInteractorLineVisual : MonoBehaviour
    {
        public Gradient validColorGradient { get; set; } = new Gradient();
        public Gradient invalidColorGradient { get; set; } = new Gradient();
    }
}
