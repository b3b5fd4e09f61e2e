/*
 * Loads a minimap image by uri through the preview use case and sizes its layout element to fit
 * the texture. The uri field remembers the latest request, so a repeated uri returns at once and a
 * slower earlier load cannot overwrite a newer one. The texture setter then derives the preferred
 * size, which is zero when there is no texture.
 */
using System;
using Cysharp.Threading.Tasks;
using SharedGateways.PreviewImage;
using UiKit.Zenject;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UiKit.Minimap
{
    [RequireComponent(typeof(LayoutElement))]
    public class MinimapSizeControl : MonoBehaviour, INeedInjectBeforeUse, IPreviewUser
    {
        [Inject] private GetPreviewImageUseCase getPreviewImageUseCase;

        [SerializeField] private RawImage image;

        private LayoutElement layoutElement;
        private Uri uri;

        private LayoutElement LayoutElement
        {
            get
            {
                // RequireComponent keeps the component present; it is looked up once and then
                // cached.
                if (layoutElement == null)
                    layoutElement = GetComponent<LayoutElement>();
                return layoutElement;
            }
        }

        public Vector2 Size => new Vector2(LayoutElement.preferredWidth, LayoutElement.preferredHeight);

        public void ClearCacheTexture()
        {
            getPreviewImageUseCase.ClearCache(this);
        }

        public async UniTask SetTexture(Uri uri)
        {
            if (this.uri == uri)
                return;

            this.uri = uri;
            var sprite = await getPreviewImageUseCase.GetPreview(this, uri, false);

            // Example: SetTexture(a) and then SetTexture(b) before a has loaded; a's sprite
            // arrives while this.uri equals b, and it is dropped.
            if (this.uri == uri)
                SetTexture(sprite.texture);
        }

        public void SetTexture(Texture2D tex)
        {
            if (tex == null)
            {
                LayoutElement.preferredWidth = 0;
                LayoutElement.preferredHeight = 0;
                image.texture = null;
            }
            else
            {
                if (tex.width < LayoutElement.minWidth)
                {
                    LayoutElement.preferredWidth = LayoutElement.minWidth;
                    // Float division keeps the aspect ratio: minWidth 200 and a 100x50 texture
                    // give ratio 2 and a 200x100 size.
                    var ratio = LayoutElement.minWidth / tex.width;
                    LayoutElement.preferredHeight = tex.height * ratio;
                }
                else
                {
                    LayoutElement.preferredWidth = tex.width;
                    LayoutElement.preferredHeight = tex.height;
                }

                image.texture = tex;
            }
        }
    }
}
