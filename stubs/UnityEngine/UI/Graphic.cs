// Stand-in for UnityEngine.UI graphics: they hold what is set on them; nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public virtual Color color
        {
            get => m_Color;
            // Only stores the colour; Unity's setter also marks the graphic dirty.
            set => m_Color = value;
        }

        public virtual Material material
        {
            // Null when unset; Unity's getter falls back to the default material.
            get => m_Material;
            set => m_Material = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// Empty here, so nothing is rebuilt; Unity's queues the mesh for rebuilding.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
        }

        /// <summary>
        /// Returns the rect unrounded; Unity's snaps it to pixels on a pixel-perfect canvas.
        /// </summary>
        public Rect GetPixelAdjustedRect() => rectTransform.rect;

        /// <summary>Builds the graphic's mesh: a quad over its rect in its colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type;
        [SerializeField] private bool m_FillCenter = true;
        [NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        /// <summary>The sprite shown: the override when set, else the sprite.</summary>
        public Sprite overrideSprite
        {
            get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite;
            set
            {
                m_OverrideSprite = value;
                SetVerticesDirty();
            }
        }

        public Type type
        {
            get => m_Type;
            set => m_Type = value;
        }

        public bool fillCenter
        {
            get => m_FillCenter;
            set => m_FillCenter = value;
        }

        public bool hasBorder => overrideSprite != null && overrideSprite.border.sqrMagnitude > 0f;

        /// <summary>Sprite pixels per canvas unit: sprites and canvases both count 100 pixels per unit.</summary>
        public float pixelsPerUnit => 1f;

        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                m_FillAmount = Mathf.Clamp01(value);
                SetVerticesDirty();
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get => m_Texture;
            set
            {
                m_Texture = value;
                SetVerticesDirty();
            }
        }
    }
}
