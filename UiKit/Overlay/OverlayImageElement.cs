/*
 * Shows an image overlay. SetInfo places the element and sets billboarding and perspective. It
 * then loads the main sprite, and an optional hover sprite, through GetTextureFunc, or falls back
 * to a built-in preset. Finally it sizes the button to the sprite's aspect ratio. Clicks dispatch
 * the overlay's actions, or a NoAction intent when there are none. GetTextureFunc must be assigned
 * before SetInfo for images given by URI to load.
 */
using System;
using static Core.TourModules.OverlayModule.Overlay;
using Cysharp.Threading.Tasks;
using UiKit.Overlay.Action;
using UiKit.Reticle;
using UiKit.Utils;
using UiKit.Zenject;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UiKit.Overlay {
    public class OverlayImageElement : MonoBehaviour, IOverlayElement, INeedInjectBeforeUse {
        [SerializeField] private Billboardmode billboardmode;
        [SerializeField] private PerspectiveImage perspective;
        [SerializeField] private RectTransform button;
        [SerializeField] private Image image;
        [SerializeField] private Image imageHover;
        [SerializeField] private ImagePreset[] imagePreset;
        [SerializeField] private ButtonHolderActive buttonHolderActive;
        [SerializeField] private ButtonHolderDisable buttonHolderDisable;
        
        [Inject] private OverlayPresenter overlayPresenter;
        
        private OverlayImageWidget widget;
        private string[] actions;

        public string Tooltip { get; private set; }
        
        public void Click() {
            if (actions != null)
                overlayPresenter.Dispatch(new OverlayIntent.Action(actions, transform.position));
            else {
                overlayPresenter.Dispatch(new OverlayIntent.NoAction(transform.position));
            }
        }

        public GameObject GameObject => gameObject;
        public Collider Collider => null;
        /// <summary>
        /// Loads a sprite by URI; this class always passes false as the bool argument.
        /// </summary>
        public Func<Uri, bool, UniTask<Sprite>> GetTextureFunc { get; set; }

        /// <summary>
        /// Because this is async void, callers cannot await it and loader exceptions do not reach
        /// them; the sprite and button size are set only after the loads finish.
        /// </summary>
        public async void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang) {
            widget = (OverlayImageWidget) overlay.widget;
            actions = overlay.actions;
            button.gameObject.AddComponent(overlay.actions == null
                ? typeof(ReticleInfoOverlayWithoutAction)
                : typeof(ReticleInfoOverlay));

            transform.position = widget.pos;
            transform.rotation = widget.q;
            billboardmode.Billboard = widget.billboardmode;
            // The flag is inverted: a widget marked perspective sets Perspective to false on the
            // component.
            perspective.Perspective = !widget.perspective;
            
            if (overlay.tooltip != null)
                Tooltip = overlay.tooltip.Value.GetForLocaleOrDefault(lang);
            
            // Hover swapping starts off and is turned on only once a hover sprite has loaded.
            buttonHolderActive.enabled = false;
            buttonHolderDisable.enabled = false;
            if (widget.uri != null && GetTextureFunc != null) {
                image.sprite = await GetTextureFunc(widget.uri, false);
                if (widget.url_hover != null) {
                    imageHover.sprite = await GetTextureFunc(widget.url_hover, false);
                    buttonHolderActive.enabled = true;
                    buttonHolderDisable.enabled = true;
                }
            }
            else if (widget.preset != null) {
                image.sprite = GetPreset(widget.preset.Value);
            } else {
                // With neither a URI plus loader nor a preset, the image is hidden and sizing is
                // skipped.
                image.gameObject.SetActive(false);
                return;
            }

            // Example: a 200×100 sprite with max 50 gives a 50×25 button.
            button.sizeDelta = GetSize(image.sprite.rect.width, image.sprite.rect.height, widget.size / OverlayView.CANVASSCALE);
        }

        /// <summary>
        /// Fits the longer side to max and keeps the aspect ratio; 100×400 with max 50 gives
        /// 12.5×50. A square sprite takes the second branch and gets max×max.
        /// </summary>
        private Vector2 GetSize(float width, float height, float max) {
            if (width > height)
                return new Vector2(max, height * max / width);
            return new Vector2(width * max / height, max);
        }

        /// <summary>
        /// Returns the preset with a matching id, the first preset when none matches, and null when
        /// no presets are set.
        /// </summary>
        private Sprite GetPreset(int id) {
            if (imagePreset == null || imagePreset.Length == 0)
                return null;
            
            foreach (var preset in imagePreset) {
                if (preset.id == id)
                    return preset.image;
            }

            return imagePreset[0].image;
        }
    }
    
    [Serializable]
    public class ImagePreset {
        public int id;
        public Sprite image;
    }
}
