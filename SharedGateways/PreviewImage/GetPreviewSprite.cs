/*
 * Turns texture lookups into sprites and remembers each successful sprite by URI. A miss awaits
 * the injected texture function. A null texture or any exception gives either null or a shared
 * white placeholder, and such failures are not cached, so the next call retries.
 */
namespace SharedGateways.PreviewImage
{
    using System;
    using System.Threading;
    using global::Core.DefaultBehaviours;
    using Cysharp.Threading.Tasks;
    using UnityEngine;

    public class GetPreviewSprite
    {
        private Sprite _nullSprite;

        private System.Collections.Generic.Dictionary<Uri, Sprite> cache =
            new System.Collections.Generic.Dictionary<Uri, Sprite>();

        public GetPreviewSprite(Func<Uri, CancellationToken,
            UniTask<Texture2D>> texture)
        {
            getTexture = texture;
        }

        protected Func<Uri, CancellationToken, UniTask<Texture2D>> getTexture
        {
            get;
        }

        /// <summary>
        /// Built once on first use from Unity's white texture and reused for every failed preview.
        /// </summary>
        private Sprite nullSprite
        {
            get
            {
                if (this._nullSprite == null)
                {
                    this._nullSprite =
                        this.CreateSprite(Texture2D.whiteTexture);
                }

                return this._nullSprite;
            }
        }

        public async UniTask<Sprite> GetPreview(Uri preview,
            bool canBeNull = false)
        {
            if (cache.ContainsKey(preview))
            {
                return cache[preview];
            }

            try
            {
                var texture =
                    await getTexture.Invoke(preview, CancellationToken.None);

                // Checked again after the await because another call for the same URI may have
                // finished meanwhile; returning its sprite avoids a duplicate-key Add.
                if (cache.ContainsKey(preview))
                {
                    return cache[preview];
                }

                if (texture == null)
                {
                    return canBeNull ? null : nullSprite;
                }

                var sprite = CreateSprite(texture);
                cache.Add(preview, sprite);
                return sprite;
            }
            catch (Exception)
            {
                return canBeNull ? null : nullSprite;
            }
        }

        /// <summary>
        /// The rect covers the whole texture, e.g. 256×128 gives (0, 0, 256, 128), with the pivot
        /// at its centre.
        /// </summary>
        private Sprite CreateSprite(Texture2D tex)
        {
            return Sprite.Create(tex,
                new Rect(Vector2.zero,
                    new Vector2(tex.width, tex.height)),
                Vector2.one * 0.5f);
        }

        public void Clear()
        {
            cache.Clear();
        }
    }
}
