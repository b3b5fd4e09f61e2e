/*
 * Procedural image modifier that returns four independently set corner radii and ignores the image
 * rect. Setting Radius marks the graphic's vertices dirty so the mesh rebuilds with the new
 * corners.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;

[ModifierID("Free")]
public class FreeModifier : ProceduralImageModifier
{
    [SerializeField]
    private Vector4 radius;
    public Vector4 Radius { get => radius; set { radius = value; _Graphic.SetVerticesDirty(); } }

    public override Vector4 CalculateRadius(Rect imageRect)
    {
        return radius;
    }

    /// <summary>
    /// Runs on inspector edits and clamps each corner to zero or more.
    /// </summary>
    protected void OnValidate()
    {
        radius.x = Mathf.Max(0, radius.x);
        radius.y = Mathf.Max(0, radius.y);
        radius.z = Mathf.Max(0, radius.z);
        radius.w = Mathf.Max(0, radius.w);
    }
}
