// Stand-in for the XR Interaction Toolkit's UnityEngine.XR.Interaction.Toolkit.XRBaseInteractable: an object rays can interact with.
using System.Collections.Generic;

namespace UnityEngine.XR.Interaction.Toolkit
{
    public class XRBaseInteractable : MonoBehaviour
    {
        /// <summary>The colliders that stand for this object when a ray is cast; held, never tested.</summary>
        public List<Collider> colliders { get; } = new List<Collider>();
    }
}
