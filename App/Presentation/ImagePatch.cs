/*
 * An Image that builds its own nine-slice mesh for sliced sprites and uses the stock Image mesh in
 * every other case. The horizontal inner edges sit half the rect height in from the left and right
 * sides, and the sprite's left and right border widths are ignored. The vertical inner edges use
 * the sprite's bottom and top borders, converted to rect units and shrunk to fit. The texture
 * coordinates still come from the sprite's real inner rect, so the left and right border regions
 * of the texture stretch over caps that are half the height wide. The mesh is laid out as a 3×3
 * grid of quads, and the middle quad is optional.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

namespace App.Presentation
{
    public class ImagePatch : Image
    {
        /// <summary>
        /// The custom generator runs only when a sprite is present and the type is Sliced;
        /// everything else goes to the base Image.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (overrideSprite == null)
            {
                base.OnPopulateMesh(toFill);
                return;
            }

            if (type == Type.Sliced)
                GenerateSlicedSprite_Custom(toFill);
            else
                base.OnPopulateMesh(toFill);
        }

        /// <summary>
        /// Shared by every instance and filled and read within a single generator call. Indices 0
        /// and 3 hold the outer corners and indices 1 and 2 hold the inner corners.
        /// </summary>
        private static readonly Vector2[] s_VertScratch = new Vector2[4];
        private static readonly Vector2[] s_UVScratch = new Vector2[4];

        private void GenerateSlicedSprite_Custom(VertexHelper toFill)
        {
            // A sprite without borders is logged and no quads are added.
            if (!hasBorder)
            {
                Debug.LogError("Boreder required!");
                return;
            }

            Vector4 outer, inner, border;
            if (overrideSprite != null)
            {
                // DataUtility gives the sprite's full UV rect in its texture and the UV rect
                // inside its borders, each as (xMin, yMin, xMax, yMax).
                outer = DataUtility.GetOuterUV(overrideSprite);
                inner = DataUtility.GetInnerUV(overrideSprite);
                border = overrideSprite.border;
            }
            else
            {
                outer = Vector4.zero;
                inner = Vector4.zero;
                border = Vector4.zero;
            }

            var rect = GetPixelAdjustedRect();
            // Sprite borders are in pixels, so dividing by pixelsPerUnit puts them in the same
            // units as the rect.
            var padding = GetAdjustedBorders(border / pixelsPerUnit, rect);

            s_VertScratch[0] = Vector2.zero;
            s_VertScratch[3] = new Vector2(rect.width, rect.height);

            // For a 200×40 rect the inner x edges are 20 and 180, giving 20-unit caps on each
            // side. padding.y and padding.w are the bottom and top borders.
            s_VertScratch[1].x = rect.height / 2f;
            s_VertScratch[1].y = padding.y;

            s_VertScratch[2].x = rect.width - rect.height / 2f;
            s_VertScratch[2].y = rect.height - padding.w;


            // The corners are computed from a zero origin and then shifted by the rect's position,
            // which accounts for the pivot.
            for (int i = 0; i < 4; ++i)
            {
                s_VertScratch[i].x += rect.x;
                s_VertScratch[i].y += rect.y;
            }

            s_UVScratch[0] = new Vector2(outer.x, outer.y);
            s_UVScratch[1] = new Vector2(inner.x, inner.y);
            s_UVScratch[2] = new Vector2(inner.z, inner.w);
            s_UVScratch[3] = new Vector2(outer.z, outer.w);

            toFill.Clear();
            // Column x spans vertex columns x and x+1, and rows work the same way. Skipping the
            // centre when fillCenter is off leaves 8 quads instead of 9.
            for (int x = 0; x < 3; ++x)
            {
                int x2 = x + 1;

                for (int y = 0; y < 3; ++y)
                {
                    if (!fillCenter && x == 1 && y == 1)
                        continue;
                    int y2 = y + 1;

                    AddQuad(toFill,
                        new Vector2(s_VertScratch[x].x, s_VertScratch[y].y),
                        new Vector2(s_VertScratch[x2].x, s_VertScratch[y2].y),
                        color,
                        new Vector2(s_UVScratch[x].x, s_UVScratch[y].y),
                        new Vector2(s_UVScratch[x2].x, s_UVScratch[y2].y));
                }
            }
        }

        /// <summary>
        /// Works per axis: x uses left and right (indices 0 and 2), y uses bottom and top (1 and
        /// 3). The borders are first scaled by the ratio of the pixel-adjusted rect to the
        /// RectTransform rect, then reduced if they still do not fit.
        /// </summary>
        private Vector4 GetAdjustedBorders(Vector4 border, Rect adjustedRect)
        {
            var rect = rectTransform.rect;
            for (int axis = 0; axis <= 1; axis++)
            {
                // If the rect is smaller than the combined borders, then there's not room for the borders at their normal size.
                // In order to avoid artefacts with overlapping borders, we scale the borders down to fit.
                if (rect.size[axis] != 0)
                {
                    var scale = adjustedRect.size[axis] / rect.size[axis];
                    border[axis] *= scale;
                    border[axis + 2] *= scale;
                }

                var combinedBorders = border[axis] + border[axis + 2];
                if (adjustedRect.size[axis] < combinedBorders && combinedBorders != 0)
                {
                    // For a height of 30 with bottom and top borders of 20, the combined 40 gives
                    // a scale of 0.75, so each border becomes 15.
                    var scale = adjustedRect.size[axis] / combinedBorders;
                    border[axis] *= scale;
                    border[axis + 2] *= scale;
                }
            }

            return border;
        }

        /// <summary>
        /// Adds four vertices in the order given and joins them with triangles 0-1-2 and 2-3-0.
        /// </summary>
        private static void AddQuad(VertexHelper vertexHelper, Vector3[] quadPositions, Color32 color,
            Vector3[] quadUVs)
        {
            var startIndex = vertexHelper.currentVertCount;
            for (int i = 0; i < 4; ++i)
                vertexHelper.AddVert(quadPositions[i], color, quadUVs[i]);
            vertexHelper.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            vertexHelper.AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }

        private static void AddQuad(VertexHelper vertexHelper, Vector2 posMin, Vector2 posMax, Color32 color,
            Vector2 uvMin, Vector2 uvMax)
        {
            var startIndex = vertexHelper.currentVertCount;
            // Vertices go bottom-left, top-left, top-right, bottom-right, so the two triangles
            // cover the axis-aligned rectangle between posMin and posMax.
            vertexHelper.AddVert(new Vector3(posMin.x, posMin.y, 0), color, new Vector2(uvMin.x, uvMin.y));
            vertexHelper.AddVert(new Vector3(posMin.x, posMax.y, 0), color, new Vector2(uvMin.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMax.y, 0), color, new Vector2(uvMax.x, uvMax.y));
            vertexHelper.AddVert(new Vector3(posMax.x, posMin.y, 0), color, new Vector2(uvMax.x, uvMin.y));

            vertexHelper.AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            vertexHelper.AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }
    }
}
