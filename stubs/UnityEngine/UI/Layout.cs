// Stand-in for UnityEngine.UI layout components: they hold their settings; the stand-in lays nothing out.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }
}

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get => m_Padding;
            // Only stores the padding; Unity's setter also marks the layout for rebuilding.
            set => m_Padding = value;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    /// <summary>Sizes a layout group gives its child; -1 means unset.</summary>
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float m_MinWidth = -1f;
        [SerializeField] private float m_MinHeight = -1f;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;

        /// <summary>
        /// Like the three below, only stores the value; Unity's layout element setters also mark
        /// the layout dirty.
        /// </summary>
        public float minWidth
        {
            get => m_MinWidth;
            set => m_MinWidth = value;
        }

        public float minHeight
        {
            get => m_MinHeight;
            set => m_MinHeight = value;
        }

        public float preferredWidth
        {
            get => m_PreferredWidth;
            set => m_PreferredWidth = value;
        }

        public float preferredHeight
        {
            get => m_PreferredHeight;
            set => m_PreferredHeight = value;
        }
    }
}
