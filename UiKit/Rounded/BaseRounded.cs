/*
 * Gives a UI Image rounded corners by binding it to a private copy of a rounded-corners shader
 * material and feeding the shader the rect's half size, the radii from R, and four derived values.
 * Refresh does the work and runs on enable, start, validation and every RectTransform size change.
 * It first calls Init, which binds the material to the Image once. Subclasses only supply R, and
 * the material copy is destroyed with this component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Rounded
{
    public abstract class BaseRounded : MonoBehaviour, IRounded
    {
        /// <summary>
        /// Created lazily, one copy per component, so its SetVector calls do not affect other
        /// images.
        /// </summary>
        protected Material _material;

        /// <summary>
        /// Shader property IDs, resolved once per instance.
        /// </summary>
        private readonly int prop_halfSize = Shader.PropertyToID("_halfSize");
        private readonly int prop_radiuses = Shader.PropertyToID("_r");
        private readonly int prop_rect2props = Shader.PropertyToID("_rect2props");

        /// <summary>
        /// Unit vectors along the two diagonals: √2 × 0.5 = 1/√2, giving (1, -1)/√2 and (1, 1)/√2.
        /// </summary>
        private static readonly Vector2 wNorm = new Vector2(Mathf.Sqrt(2), -Mathf.Sqrt(2)) * 0.5f;
        private static readonly Vector2 hNorm = new Vector2(Mathf.Sqrt(2), Mathf.Sqrt(2)) * 0.5f;

        /// <summary>
        /// Hidden and recomputed on every Refresh, so its stored value is never read before being
        /// overwritten.
        /// </summary>
        [SerializeField, HideInInspector] private Vector4 rect2props;
        private bool wasInit;
        public abstract Vector4 R { get; }

        protected Material material
        {
            get
            {
                if (_material == null)
                    _material = StaticRoundedMaterialsHolder.GetIndependentRoundedMaterialCopy();
                return _material;
            }
        }

        void OnRectTransformDimensionsChange()
        {
            Refresh();
        }

        void OnValidate()
        {
            Refresh();
        }

        void OnEnable()
        {
            Refresh();
        }

        void Start()
        {
            Refresh();
        }

        void OnDestroy()
        {
            if (_material != null)
                Destroy(_material);
        }

        /// <summary>
        /// Runs once per component. Without an Image it logs an error and removes this component,
        /// so wasInit stays false and Refresh returns early.
        /// </summary>
        protected void Init()
        {
            if (wasInit)
                return;
            var image = GetComponent<Image>();
            if (image != null)
            {
                image.material = material;
                wasInit = true;
            }
            else
            {
                Debug.LogError("Not found Image component in " + gameObject.name);
                Destroy(this);
            }
        }

        /// <summary>
        /// Projects the size, adjusted by the radii, onto the diagonal axes: z and w hold half of
        /// each projection, and x and y hold a point built from them. For example, with zero radii
        /// and size 100×100, dotW = dotH = 141.4 × 0.5 ≈ 70.7.
        /// </summary>
        void RecalculateProps(Vector2 size)
        {
            var dotW = Vector2.Dot(new Vector2(size.x, -size.y + R.x + R.z), wNorm) * 0.5f;
            rect2props.z = dotW;
            var dotH = Vector2.Dot(new Vector2(size.x, size.y - R.w - R.y), hNorm) * 0.5f;
            rect2props.w = dotH;
            var f = new Vector2(size.x - R.x - R.y, 0);
            var f2 = hNorm * Vector2.Dot(f, hNorm);
            var uv = new Vector2(R.x - size.x / 2, size.y / 2) + f2 + wNorm * dotW + hNorm * -dotH;
            rect2props.x = uv.x;
            rect2props.y = uv.y;
        }

        public void Refresh()
        {
            Init();
            // Without a bound Image nothing is sent to the material.
            if (!wasInit)
                return;
            var rect = ((RectTransform)transform).rect;
            // rect2props must be recomputed before it is uploaded on the next line.
            RecalculateProps(rect.size);
            material.SetVector(prop_rect2props, rect2props);
            material.SetVector(prop_halfSize, rect.size * 0.5f);
            material.SetVector(prop_radiuses, R);
        }
    }
}
