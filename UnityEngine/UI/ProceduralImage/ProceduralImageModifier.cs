/*
 * Base for components that derive a procedural image's corner radii from its rect;
 * DisallowMultipleComponent allows one per object.
 */
using UnityEngine.UI;

namespace UnityEngine.UI.ProceduralImage
{
    [DisallowMultipleComponent]
    public abstract class ProceduralImageModifier : MonoBehaviour
    {
        protected Graphic graphic;
        public abstract Vector4 CalculateRadius(Rect imageRect);
        protected Graphic _Graphic
        {
            get
            {
                // Looked up on first use and cached; Unity's null check also looks it up again
                // after the cached graphic is destroyed.
                if (graphic == null) graphic = GetComponent<Graphic>();
                return graphic;
            }
        }
    }
}
