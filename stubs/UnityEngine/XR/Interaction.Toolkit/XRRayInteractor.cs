// Stand-in for the XR Interaction Toolkit's UnityEngine.XR.Interaction.Toolkit.XRRayInteractor: a controller ray that, with no device, hits nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.XR.Interaction.Toolkit
{
    public class XRRayInteractor : MonoBehaviour
    {
        /// <summary>Layers the ray may hit; a fresh ray hits every layer.</summary>
        public LayerMask raycastMask { get; set; } = -1;

        /// <summary>Always false: no world hit, no UI hit.</summary>
        public bool TryGetCurrentRaycast(out RaycastHit? raycastHit, out int raycastHitIndex, out RaycastResult? uiRaycastHit,
            out int uiRaycastHitIndex, out bool isUIHitClosest)
        {
            raycastHit = null;
            raycastHitIndex = 0;
            uiRaycastHit = null;
            uiRaycastHitIndex = 0;
            isUIHitClosest = false;
            return false;
        }
    }
}
