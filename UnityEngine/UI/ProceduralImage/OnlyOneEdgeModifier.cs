/*
 * Modifier that rounds only the two corners of one chosen edge, both with the same radius. Setting
 * Radius marks the graphic's vertices dirty so it rebuilds.
 */
using UnityEngine;

namespace UnityEngine.UI.ProceduralImage
{
    [ModifierID("Only One Edge")]
    public class OnlyOneEdgeModifier : ProceduralImageModifier
    {
        [SerializeField]
        private float radius;
        [SerializeField]
        private ProceduralImageEdge side;
        public float Radius { get => radius; set { radius = value; _Graphic.SetVerticesDirty(); } }
        public ProceduralImageEdge Side { get => side; set => side = value; }

        /// <summary>
        /// The cases fix the corner order: x is top-left, y top-right, z bottom-right and w
        /// bottom-left. Example: Top with radius 8 gives (8, 8, 0, 0).
        /// </summary>
        public override Vector4 CalculateRadius(Rect imageRect)
        {
            switch (Side)
            {
            case ProceduralImageEdge.Top: return new Vector4(radius, radius, 0f, 0f);
            case ProceduralImageEdge.Right: return new Vector4(0f, radius, radius, 0f);
            case ProceduralImageEdge.Bottom: return new Vector4(0f, 0f, radius, radius);
            case ProceduralImageEdge.Left: return new Vector4(radius, 0f, 0f, radius);
            // A cast value outside the enum falls here and gives square corners.
            default: return new Vector4(0f, 0f, 0f, 0f);
            }
        }
        public enum ProceduralImageEdge
        {
            Top, Bottom, Left, Right
        }
    }
}
