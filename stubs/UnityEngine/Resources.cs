// Stand-in for UnityEngine.Resources: loads text assets and PNG/JPEG textures from the Resources folder beside the build output.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            var directory = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(directory)) return null;
            // Also matches a name given with its extension, which Unity's Resources.Load does not
            // find.
            var file = Directory.GetFiles(directory)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) || Path.GetFileName(f) == Path.GetFileName(path));
            if (file == null) return null;
            // Load<Object> yields a raw-bytes TextAsset here; Unity returns the imported asset's
            // own type.
            if (typeof(T) == typeof(TextAsset) || typeof(T) == typeof(Object))
                return new TextAsset(File.ReadAllBytes(file)) {name = Path.GetFileName(path)} as T;
            if (typeof(T) == typeof(Texture2D))
            {
                var texture = new Texture2D(2, 2) {name = Path.GetFileName(path)};
                return texture.LoadImage(File.ReadAllBytes(file)) ? texture as T : null;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        public TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }
    }
}
