/*
 * Draws a straight-segment line with a LineRenderer for an overlay polyline widget or a text
 * widget's leg, and hides its GameObject whenever there are fewer than two points. Both widget
 * overloads check their input and then pass into the coordinate overload, which activates the
 * object and configures the renderer.
 */
namespace UiKit.Overlay
{
    using Core.TourModules.OverlayModule;
    using UnityEngine;


    public class LineController : MonoBehaviour
    {
        [SerializeField] private LineRenderer line;

        public void SetInfo(Overlay.OverlayPolylineWidget widget)
        {
            if (widget == null || widget.coords == null || widget.coords.Length < 2)
            {
                this.gameObject.SetActive(false);
                return;
            }

            this.gameObject.SetActive(true);
            this.SetInfo(widget.coords, false, widget.color, widget.width);
        }

        public void SetInfo(Overlay.OverlayTextWidget.Leg leg)
        {
            if (leg == null)
            {
                this.gameObject.SetActive(false);
                return;
            }

            this.gameObject.SetActive(true);
            // A leg always has exactly two points, from Vector3.zero to leg.end, and never loops.
            Vector3[] coords = { Vector3.zero, leg.end };
            this.SetInfo(coords, false, leg.color, leg.width);
        }

        public void SetInfo(Vector3[] coords, bool loop, Color color, float width)
        {
            if (coords == null || coords.Length < 2)
            {
                this.gameObject.SetActive(false);
                return;
            }

            this.gameObject.SetActive(true);
            this.line.positionCount = coords.Length;
            this.line.SetPositions(coords);
            this.line.loop = loop;
            // Reading material gives this renderer its own material instance in Unity, so the
            // color does not spread to other lines that share the asset.
            this.line.material.color = color;
            this.line.widthMultiplier = width;
        }
    }
}
