/*
 * Places, orients and sizes an arrow mesh from a style, standing at one point, aiming at a second,
 * and using the style's diameter, height and color.
 */
using static Core.TourModules.OverlayModule.Overlay;
using UnityEngine;

namespace UiKit.Overlay {
    public class ArrowController : MonoBehaviour {
        [SerializeField] private Transform arrow;
        [SerializeField] private MeshRenderer meshRenderer;
        
        public void Set(Vector3 position, Vector3 lookAt, OverlayPolylineWidget.Arrow style) {
            arrow.position = position;
            arrow.rotation = Quaternion.LookRotation(lookAt - position);
            // The style's height goes on local z, the axis LookRotation turns toward lookAt, so
            // height is the arrow's length.
            arrow.localScale = new Vector3(style.diameter, style.diameter, style.height);
            meshRenderer.material.color = style.color;
        }
    }
}
