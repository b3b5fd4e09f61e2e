/*
 * Builds a clickable polygon overlay. An optional border line and a fill mesh are made from the
 * same local coordinates, and the element is then placed at the widget's position and rotation.
 * Clicks forward the overlay's actions to the presenter and do nothing when there are none. TV and
 * VR hover colours are passed to the mesh.
 */
using static Core.TourModules.OverlayModule.Overlay;
using UiKit.Overlay.Action;
using UiKit.Overlay.Mesh;
using UiKit.Reticle;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace UiKit.Overlay {
    public class OverlayPolygonElement : MonoBehaviour, IOverlayElement, IChangeActiveMouse, IChangeActiveWorld, INeedInjectBeforeUse {
        [SerializeField] private LineController lineController;
        [SerializeField] private PointMesh mesh;
        [SerializeField] private Collider mainCollider;
        [Inject] private OverlayPresenter overlayPresenter;
        
        private OverlayPolygonWidget widget;
        private string[] actions;
        
        public string Tooltip { get; private set; }
        public GameObject GameObject => gameObject;
        public Collider Collider => mainCollider;
        
        public void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang) {
            widget = (OverlayPolygonWidget) overlay.widget;
            actions = overlay.actions;
            if (overlay.actions == null) {
                // RemoveChangeClick is called only for overlays that have no actions.
                mesh.RemoveChangeClick();
            }

            mesh.AddComponentToMesh(overlay.actions == null ? typeof(ReticleInfoOverlayWithoutAction) : typeof(ReticleInfoOverlay));
            // The border is optional; without one, the polygon shows only its fill.
            if (widget.border != null)
                lineController.SetInfo(widget.coords, true, widget.border.color, widget.border.width);
            // Unlike the ellipse and polyline elements, the polygon also passes the widget's faces
            // to the mesh.
            mesh.CreateMesh(widget.coords, fill: widget.fill, hover: widget.fillHover, faces: widget.faces);
            transform.position = widget.pos;
            transform.rotation = widget.q;
            if (overlay.tooltip != null)
                Tooltip = overlay.tooltip.Value.GetForLocaleOrDefault(lang);
        }

        public void Click() {
            if (actions != null)
                overlayPresenter.Dispatch(new OverlayIntent.Action(actions, transform.position));
        }

        public void SetActiveColorTV(bool active) {
            mesh.SetActiveColorTV(active);
        }
        
        public void SetActiveColorVR(bool active) {
            mesh.SetActiveColorVR(active);
        }
    }
}
