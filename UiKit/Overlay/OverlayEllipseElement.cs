/*
 * Builds a clickable ellipse overlay from overlay data. The ellipse line draws the outline, and
 * the points it returns also shape the fill mesh. The element is placed at the widget's position
 * and rotation. Clicks forward the overlay's actions to the presenter, and TV and VR hover colours
 * go to the mesh. SetInfo must run before Click, since it stores the actions.
 */
using static Core.TourModules.OverlayModule.Overlay;
using UiKit.Overlay.Action;
using UiKit.Overlay.Ellipse;
using UiKit.Overlay.Mesh;
using UiKit.Reticle;
using UiKit.Zenject;
using UnityEngine;
using Zenject;
using Color = UnityEngine.Color;

namespace UiKit.Overlay {
    public class OverlayEllipseElement : MonoBehaviour, IOverlayElement, IChangeActiveMouse, IChangeActiveWorld, INeedInjectBeforeUse {
        [SerializeField] private EllipseLine ellipseLine;
        [SerializeField] private PointMesh mesh;
        [SerializeField] private Collider mainCollider;
        [Inject] private OverlayPresenter overlayPresenter;
        
        private OverlayEllipseWidget widget;
        private string[] actions;
        
        public string Tooltip { get; private set; }
        public GameObject GameObject => gameObject;
        public Collider Collider => mainCollider;

        public void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang) {
            // A direct cast, so an overlay whose widget is not an ellipse widget throws
            // InvalidCastException here.
            widget = (OverlayEllipseWidget) overlay.widget;
            actions = overlay.actions;
            if (overlay.actions == null) {
                mesh.RemoveChangeClick();
            }

            // A different reticle info component is attached depending on whether the overlay has
            // actions.
            mesh.AddComponentToMesh(overlay.actions == null ? typeof(ReticleInfoOverlayWithoutAction) : typeof(ReticleInfoOverlay));
            // The returned coordinates are reused below as the fill mesh outline, so the fill
            // follows the drawn border.
            var coords = ellipseLine.UpdateEllipse(widget.radiuses, widget.border.width, widget.border.color);
            transform.position = widget.pos;
            transform.rotation = widget.q;
            if (overlay.tooltip != null)
                Tooltip = overlay.tooltip.Value.GetForLocaleOrDefault(lang);
            mesh.CreateMesh(coords, fill: widget.fill, hover: widget.fillHover);
        }

        public void Click() {
            // Without actions a click does nothing, unlike the image element, which dispatches
            // NoAction.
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
