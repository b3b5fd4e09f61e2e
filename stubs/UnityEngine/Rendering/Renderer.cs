// Stand-in for the engine's renderers: hold their material (an own copy once `material` is read, as in the engine), switch and line settings.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material own;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        public Material material
        {
            get
            {
                if (own == null || own != sharedMaterial)
                    sharedMaterial = own = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard"));
                return own;
            }
            set => sharedMaterial = own = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public bool loop { get; set; }

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPositions(Vector3[] values)
        {
            for (var i = 0; i < positions.Length && i < values.Length; i++) positions[i] = values[i];
        }
    }
}
