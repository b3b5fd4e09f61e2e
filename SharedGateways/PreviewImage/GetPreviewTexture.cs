/*
 * Fetches a preview texture first from the injected cache, then through Texture2DAccessor on a
 * miss. Only non-null results are stored, so a failed load is tried again next time.
 */
namespace SharedGateways.PreviewImage
{
    using System;
    using System.Threading;
    using Cache;
    using global::Core.DefaultBehaviours;
    using Cysharp.Threading.Tasks;
    using Domain.Contracts.Cache;
    using UnityEngine;

    public class GetPreviewTexture
    {
        private readonly ICache<Uri, Texture2D> previewCache;

        public GetPreviewTexture(ICache<Uri, Texture2D> previewCache)
        {
            this.previewCache = previewCache;
        }


        public async UniTask<Texture2D> ExecuteAsync(Uri uri,
            CancellationToken cancellationToken = default)
        {
            var texture =
                await previewCache.Get(uri,
                    cancellationToken);

            if (texture != null)
            {
                return texture;
            }

            // Reached only on a cache miss; the same cancellation token is handed on.
            texture =
                await Texture2DAccessor.Get(
                    uri, cancellationToken);

            if (texture != null)
            {
                previewCache.Put(uri, texture, false);
            }

            return texture;
        }
    }
}
