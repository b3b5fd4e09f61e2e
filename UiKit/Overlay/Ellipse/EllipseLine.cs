/*
 * Draws a flat ellipse in the local XY plane with a LineRenderer and returns the points it set.
 */
using UiKit.Reticle;
using UnityEngine;

namespace UiKit.Overlay.Ellipse
{
    [RequireComponent(typeof(LineRenderer))]
    public class EllipseLine : MonoBehaviour
    {
        [SerializeField] Vector2 radius = new Vector2(1f, 1f);
        [SerializeField] float width = 1f;
        [SerializeField] Color color;
        [SerializeField] int resolution = 500;
        LineRenderer self_lineRenderer;

        /// <summary>
        /// Stores the new radius, width and colour in the serialized fields, so a later rebuild
        /// reuses them.
        /// </summary>
        public Vector3[] UpdateEllipse(Vector2 setRadius, float setWidth, Color setColor)
        {
            radius = setRadius;
            width = setWidth;
            color = setColor;

            return UpdateEllipse();
        }

        Vector3[] UpdateEllipse()
        {
            // The renderer is fetched lazily, so this may run before Awake.
            if (self_lineRenderer == null)
            {
                self_lineRenderer = GetComponent<LineRenderer>();
            }

            self_lineRenderer.startWidth = width;
            self_lineRenderer.endWidth = width;
            self_lineRenderer.material.color = color;

            // Example with resolution 500: there are 503 points. Index 0 and index 502 sit at
            // angle 0. The loop fills indices 1 to 501, where index 500 lands on 2π, which is the
            // start point again, and index 501 is one step past it. The outline is therefore
            // closed, and its first segment is traced twice.
            self_lineRenderer.positionCount = resolution + 3;

            Vector3[] points = new Vector3[resolution + 3];
            points[0] = GetPosition(0);
            points[resolution + 2] = GetPosition(0);

            for (int i = 1; i <= resolution + 1; i++)
            {
                points[i] = GetPosition((i / (float)resolution) * 2 * Mathf.PI);
            }

            self_lineRenderer.SetPositions(points);

            return points;
        }


        Vector3 GetPosition(float angle)
        {
            return new Vector3(radius.x * Mathf.Cos(angle), radius.y * Mathf.Sin(angle), 0);
        }
    }
}
