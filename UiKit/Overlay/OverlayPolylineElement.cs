/*
 * Draws a polyline overlay: the line, a mesh along the same coordinates, an optional text label
 * and optional arrows at either end. Arrow endpoints are converted from the widget's local
 * coordinates to world space using the widget's position and rotation. Each arrow therefore sits
 * on an end point and aims at its neighbour. Clicks forward actions to the presenter only when
 * actions exist.
 */
using static Core.TourModules.OverlayModule.Overlay;
using UiKit.Overlay.Action;
using UiKit.Overlay.Mesh;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace UiKit.Overlay {
    public class OverlayPolylineElement : MonoBehaviour, IOverlayElement, INeedInjectBeforeUse {
        [SerializeField] private LineController lineController;
        [SerializeField] private OverlayTextElement textElement;
        [SerializeField] private ArrowController startArrow;
        [SerializeField] private ArrowController finishArrow;
        [SerializeField] private PointMesh mesh;
        [SerializeField] private Collider mainCollider;
        [Inject] private OverlayPresenter overlayPresenter;
        
        private OverlayPolylineWidget widget;
        private string[] actions;
        
        public string Tooltip { get; private set; }
        public GameObject GameObject => gameObject;
        public Collider Collider => mainCollider;
        
        public void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang) {
            widget = (OverlayPolylineWidget) overlay.widget;
            actions = overlay.actions;
            if (overlay.actions == null) {
                // Overlays without actions have RemoveChangeClick applied before the reticle
                // component is attached.
                mesh.RemoveChangeClick();
            }
            mesh.AddComponentToMesh(overlay.actions == null ? typeof(UiKit.Reticle.ReticleInfoOverlayWithoutAction) : typeof(UiKit.Reticle.ReticleInfoOverlay));
            transform.position = widget.pos;
            transform.rotation = widget.q;
            if (overlay.tooltip != null)
                Tooltip = overlay.tooltip.Value.GetForLocaleOrDefault(lang);
            lineController.SetInfo(widget);
            mesh.CreateMesh(widget.coords);

            if (widget.text != null) {
                textElement.gameObject.SetActive(true);
                // The label also receives the overlay's actions and tooltip, along with the
                // language.
                textElement.SetInfo(widget.text, overlay.actions, overlay.tooltip, lang);
            }
            else textElement.gameObject.SetActive(false);

            // An arrow needs two points to get a direction; with fewer, it stays hidden even when
            // a style is given.
            if (widget.startArrow != null && widget.coords.Length >= 2) {
                startArrow.gameObject.SetActive(true);
                // The start arrow sits on the first point and looks toward the second.
                startArrow.Set(GetWorldPosition(widget.pos, widget.q, widget.coords[0]),
                    GetWorldPosition(widget.pos, widget.q, widget.coords[1]), widget.startArrow);
            }
            else startArrow.gameObject.SetActive(false);

            if (widget.finishArrow != null && widget.coords.Length >= 2) {
                finishArrow.gameObject.SetActive(true);
                // The finish arrow sits on the last point and looks back toward the one before it.
                finishArrow.Set(GetWorldPosition(widget.pos, widget.q, widget.coords[widget.coords.Length - 1]),
                    GetWorldPosition(widget.pos, widget.q, widget.coords[widget.coords.Length - 2]), widget.finishArrow);
            }
            else finishArrow.gameObject.SetActive(false);
        }

        /// <summary>
        /// Rotates, then offsets: local (1,0,0) under a 90° turn about y with position (0,0,5)
        /// gives (0,0,4).
        /// </summary>
        private Vector3 GetWorldPosition(Vector3 position, Quaternion rotation, Vector3 local) =>
            position + rotation * local;
        
        public void Click() {
            if (actions != null)
                overlayPresenter.Dispatch(new OverlayIntent.Action(actions, transform.position));
        }
    }
}
