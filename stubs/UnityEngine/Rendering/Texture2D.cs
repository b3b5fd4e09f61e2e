// Stand-in for the engine's textures: keeps the encoded image it was loaded from and reads its
// size from the PNG or JPEG header; pixels are not decoded (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        private static Texture2D white;
        private byte[] encoded = Array.Empty<byte>();

        public static Texture2D whiteTexture => white ??= new Texture2D(4, 4) {name = "white"};

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format and mipChain arguments are ignored, and only the size is kept. In Unity they
        /// choose the pixel format and whether mipmaps are made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        /// <summary>Takes the image's size from its header; false when the bytes are not a PNG or JPEG.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (!TryReadSize(data, out var w, out var h)) return false;
            width = w;
            height = h;
            encoded = data;
            return true;
        }

        /// <summary>The image as it was loaded.</summary>
        public byte[] EncodeToPNG() => encoded;

        private static bool TryReadSize(byte[] data, out int w, out int h)
        {
            w = h = 0;
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte) 'P' && data[2] == (byte) 'N' && data[3] == (byte) 'G')
            {
                w = BigEndian(data, 16, 4);
                h = BigEndian(data, 20, 4);
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (var i = 2; i + 9 < data.Length;)
            {
                if (data[i] != 0xFF) return false;
                var marker = data[i + 1];
                var length = BigEndian(data, i + 2, 2);
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    h = BigEndian(data, i + 5, 2);
                    w = BigEndian(data, i + 7, 2);
                    return true;
                }
                i += 2 + length;
            }
            return false;
        }

        private static int BigEndian(byte[] data, int offset, int count)
        {
            var value = 0;
            for (var i = 0; i < count; i++) value = (value << 8) | data[offset + i];
            return value;
        }
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
        RGB24 = 3
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Vector4 border { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite {texture = texture, rect = rect, pivot = pivot};
    }
}
