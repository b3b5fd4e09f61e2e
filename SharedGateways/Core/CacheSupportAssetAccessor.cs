/*
 * Serves textures and bytes cache first: a hit returns the stored value, while a miss downloads
 * the address with UnityWebRequest, stores the result under the same URI and returns it. A failed
 * download or an image that will not decode throws, and nothing is cached for it.
 */
namespace SharedGateways.Core
{
    using System;
    using System.IO;
    using System.Threading;
    using Cache;
    using Cysharp.Threading.Tasks;
    using global::Core.DefaultBehaviours;
    using UnityEngine;
    using UnityEngine.Networking;

    /// <summary>
    /// A tour's files from the cache, where a download put them, else fetched from their address
    /// and cached for next time.
    /// </summary>
    public class CacheSupportAssetAccessor : IAssetAccessor
    {
        private readonly TextureCache textureCache;
        private readonly BinaryCache binaryCache;

        public CacheSupportAssetAccessor(TextureCache textureCache, BinaryCache binaryCache, StringCache stringCache)
        {
            this.textureCache = textureCache;
            this.binaryCache = binaryCache;
        }

        public async UniTask<Texture2D> GetTexture(Uri uri, CancellationToken cancellationToken)
        {
            var texture = await textureCache.Get(uri, cancellationToken);
            if (texture != null)
                return texture;
            // The texture is decoded from the downloaded bytes and then stored re-encoded as PNG
            // by TextureCache, so the cached file can differ from the downloaded one.
            texture = new Texture2D(2, 2);
            if (!texture.LoadImage(await Download(uri, cancellationToken)))
                throw new InvalidDataException($"{uri} is not an image.");
            textureCache.Put(uri, texture, false);
            return texture;
        }

        public async UniTask<byte[]> GetBytes(Uri uri, CancellationToken cancellationToken)
        {
            var bytes = await binaryCache.Get(uri, cancellationToken);
            if (bytes != null)
                return bytes;
            bytes = await Download(uri, cancellationToken);
            binaryCache.Put(uri, bytes, false);
            return bytes;
        }

        private static async UniTask<byte[]> Download(Uri uri, CancellationToken cancellationToken)
        {
            using var request = UnityWebRequest.Get(uri);
            await request.SendWebRequest();
            // Cancellation is checked only after the request has finished, so a cancelled call
            // still waits for the download and then throws OperationCanceledException.
            cancellationToken.ThrowIfCancellationRequested();
            if (request.isHttpError || request.isNetworkError)
                throw new IOException($"Unable to get {uri}: {request.error}");
            // The data is read before the using declaration disposes the request at the end of the
            // method.
            return request.downloadHandler.data;
        }
    }
}
