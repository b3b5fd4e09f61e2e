/*
 * Applies one radius to all four corners, whatever the rect's size. Changing Radius marks the
 * graphic's vertices dirty so the mesh rebuilds.
 */
using UnityEngine;

namespace UnityEngine.UI.ProceduralImage
{
    [ModifierID("Uniform")]
    public class UniformModifier : ProceduralImageModifier
    {
        [SerializeField]
        private float radius;
        public float Radius { get => radius; set { radius = value; _Graphic.SetVerticesDirty(); } }

        public override Vector4 CalculateRadius(Rect imageRect)
        {
            float r = radius;
            return new Vector4(r, r, r, r);
        }
    }
}
