// Stand-in for UnityEngine.Sprites.DataUtility: a sprite's texture coordinates, computed from its rect and border.
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        /// <summary>The sprite's rect in texture coordinates (xMin, yMin, xMax, yMax).</summary>
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            if (sprite.texture == null) return new Vector4(0f, 0f, 1f, 1f);
            var r = sprite.rect;
            return Normalize(sprite.texture, r.xMin, r.yMin, r.xMax, r.yMax);
        }

        /// <summary>The rect inside the sprite's border (left, bottom, right, top) in texture coordinates.</summary>
        public static Vector4 GetInnerUV(Sprite sprite)
        {
            if (sprite.texture == null) return new Vector4(0f, 0f, 1f, 1f);
            var r = sprite.rect;
            var b = sprite.border;
            return Normalize(sprite.texture, r.xMin + b.x, r.yMin + b.y, r.xMax - b.z, r.yMax - b.w);
        }

        private static Vector4 Normalize(Texture texture, float xMin, float yMin, float xMax, float yMax) =>
            new Vector4(xMin / texture.width, yMin / texture.height, xMax / texture.width, yMax / texture.height);
    }
}
