// Stand-in for the engine's materials: hold the shader properties set on them, by property id; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");
        private readonly Dictionary<int, object> properties;

        public Material(Shader shader)
        {
            this.shader = shader;
            properties = new Dictionary<int, object>();
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            properties = new Dictionary<int, object>(source.properties);
        }

        public Shader shader { get; }
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get => properties.TryGetValue(ColorId, out var value) ? (Color) value : Color.white;
            set => properties[ColorId] = value;
        }

        public void SetFloat(int id, float value) => properties[id] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetInt(string name, int value) => properties[Shader.PropertyToID(name)] = value;
        public void SetColor(int id, Color value) => properties[id] = value;
        public void SetVector(int id, Vector4 value) => properties[id] = value;
        public void SetTexture(int id, Texture value) => properties[id] = value;
        public void SetMatrix(int id, Matrix4x4 value) => properties[id] = value;
        public void SetMatrix(string name, Matrix4x4 value) => SetMatrix(Shader.PropertyToID(name), value);

        public float GetFloat(string name) => properties.TryGetValue(Shader.PropertyToID(name), out var value) ? (float) value : 0f;
        public Texture GetTexture(int id) => properties.TryGetValue(id, out var value) ? value as Texture : null;
    }
}
