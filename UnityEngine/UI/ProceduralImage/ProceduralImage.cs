namespace UnityEngine.UI.ProceduralImage
{
    /// <summary>
    /// Image whose corners its ProceduralImageModifier rounds; a positive border width draws only an outline
    /// of that width instead of a fill.
    /// </summary>
    public class ProceduralImage : Image
    {
        [SerializeField]
        private float borderWidth;

        public float BorderWidth
        {
            get => borderWidth;
            set
            {
                borderWidth = value;
                SetVerticesDirty();
            }
        }
    }
}
