/*
 * Hands out preview sprites per caller. Each IPreviewUser lazily gets its own sprite cache built
 * on a texture loader. Every loader shares the one texture cache passed in, so clearing one
 * caller's sprites leaves the textures and other callers untouched.
 */
namespace SharedGateways.PreviewImage
{
    using System;
    using Cache;
    using global::Core;
    using global::Core.DefaultBehaviours;
    using Cysharp.Threading.Tasks;
    using Domain.Contracts.Cache;
    using UnityEngine;

    public class GetPreviewImageUseCase
    {
        private readonly TextureCache textureCache;

        /// <summary>
        /// Per caller: Item1 is the sprite layer that GetPreview and ClearCache use, and Item2 is
        /// the texture loader it wraps.
        /// </summary>
        private System.Collections.Generic.Dictionary<
            IPreviewUser,
            (GetPreviewSprite,
            GetPreviewTexture)> preview;

        public GetPreviewImageUseCase(TextureCache textureCache)
        {
            this.textureCache = textureCache;
            preview = new System.Collections.Generic.Dictionary<IPreviewUser,
                (GetPreviewSprite,
                    GetPreviewTexture)>();
        }

        public async UniTask<Sprite> GetPreview(IPreviewUser user, Uri uri,
            bool canBeNull = false)
        {
            if (!preview.ContainsKey(user))
            {
                CreateUser(user);
            }

            return await preview[user].Item1.GetPreview(uri, canBeNull);
        }

        private void CreateUser(IPreviewUser user)
        {
          
            var texture = new GetPreviewTexture(textureCache);
            // The sprite layer fetches textures through this loader's ExecuteAsync, so its misses
            // go to the shared texture cache and then to Texture2DAccessor.
            var sprite = new GetPreviewSprite(texture.ExecuteAsync);
            preview.Add(user, (sprite, texture));
        }

        private void DeleteUser(IPreviewUser user)
        {
            if (preview.ContainsKey(user))
            {
                preview[user].Item1.Clear();
                preview.Remove(user);
            }
        }

        public void ClearCache(IPreviewUser user)
        {
            if (preview.ContainsKey(user))
            {
                preview[user].Item1.Clear();
            }
        }
    }
}
