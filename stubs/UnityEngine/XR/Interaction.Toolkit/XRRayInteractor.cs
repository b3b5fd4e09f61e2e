// Stand-in for the XR Interaction Toolkit's UnityEngine.XR.Interaction.Toolkit.XRRayInteractor: a straight controller ray cast through the physics stand-in.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.XR.Interaction.Toolkit
{
    public class XRRayInteractor : MonoBehaviour
    {
        [SerializeField] private float maxRaycastDistance = 30f;

        /// <summary>Layers the ray may hit; a fresh ray hits every layer, a mask of 0 none (the physics stand-in has no layers).</summary>
        public LayerMask raycastMask { get; set; } = -1;

        /// <summary>
        /// The nearest mesh collider on the ray from the transform's position along its forward axis, while the
        /// interactor is active and enabled; no UI hit.
        /// </summary>
        public bool TryGetCurrentRaycast(out RaycastHit? raycastHit, out int raycastHitIndex, out RaycastResult? uiRaycastHit,
            out int uiRaycastHitIndex, out bool isUIHitClosest)
        {
            raycastHit = null;
            raycastHitIndex = 0;
            uiRaycastHit = null;
            uiRaycastHitIndex = 0;
            isUIHitClosest = false;
            if (!isActiveAndEnabled || raycastMask == 0) return false;
            var hits = Physics.RaycastAll(new Ray(transform.position, transform.forward), maxRaycastDistance);
            if (hits.Length > 0) raycastHit = hits.OrderBy(h => h.distance).First();
            return raycastHit.HasValue;
        }
    }
}
