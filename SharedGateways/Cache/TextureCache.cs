/*
 * Stores textures as PNG bytes through BlobCache and rebuilds them on Get.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Domain.Contracts.Cache;
using UnityEngine;

namespace SharedGateways.Cache
{
    /// <summary>
    /// Images as textures, stored encoded; null for a key that is not cached.
    /// </summary>
    public class TextureCache : BlobCache, ICache<Uri, Texture2D>
    {
        public TextureCache(Database.Database database) : base(database)
        {
        }

        public async UniTask<Texture2D> Get(Uri key, CancellationToken cancellationToken = default)
        {
            var bytes = await Read(key, cancellationToken);
            if (bytes == null) return null;
            // The 2x2 size is only a starting point; LoadImage resizes the texture to the decoded
            // image.
            var texture = new Texture2D(2, 2);
            // Bytes that do not decode as an image give null, the same as a miss.
            return texture.LoadImage(bytes) ? texture : null;
        }

        public void Put(Uri key, Texture2D value, bool persistent) => Write(key, value.EncodeToPNG());
    }
}
