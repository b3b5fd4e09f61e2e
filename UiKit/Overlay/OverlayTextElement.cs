/*
 * Renders one text overlay widget as a world-space label with text, font, an optional background
 * bar and border, an optional leg line, billboard and perspective behavior, and a tooltip. SetInfo
 * copies the widget data into the UI components. Update does nothing until SetInfo has run; after
 * that, each frame it recomputes the bar's minimum size to keep its aspect ratio and its corner
 * radius from the current button rect. A click dispatches an Action intent when the overlay has
 * actions and a NoAction intent otherwise, both through the injected presenter.
 */
using Core.TourModules.OverlayModule;
using Core.Utils;
using Core.Utils.TourMetaDataDeserializing;
using Domain.UseCases.ActionCases;
using UiKit.Rounded;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace UiKit.Overlay
{
    using UnityEngine.UI;

    public class OverlayTextElement: MonoBehaviour, IOverlayElement, INeedInjectBeforeUse
    {
        [SerializeField]
        private TMPro.TextMeshProUGUI text;
        [SerializeField]
        private HorizontalLayoutGroup buttonLayout;
        [SerializeField]
        private RectTransform button;
        [SerializeField]
        private Image barImage;
        [SerializeField]
        private RoundedControl barRounded;
        [SerializeField]
        private UnityEngine.UI.ProceduralImage.ProceduralImage borderImage;
        [SerializeField]
        private UnityEngine.UI.ProceduralImage.UniformModifier borderRounded;
        [SerializeField]
        private FontSize[] fontSize;
        [SerializeField]
        private LineController lineController;
        [SerializeField]
        private Billboardmode billboardmode;
        [SerializeField]
        private PerspectiveText perspective;

        /// <summary>
        /// Maps a font family key to a TextMeshPro font asset and a size object; the first entry in
        /// the array is the fallback.
        /// </summary>
        [System.Serializable]
        public class FontSize
        {
            public string key;
            public TMPro.TMP_FontAsset font;
            public UiKit.Overlay.FontSize.FontSizeScriptableObject size;
        }

        [Inject]
        private OverlayPresenter overlayPresenter;
        private Core.TourModules.OverlayModule.Overlay.OverlayTextWidget widget;
        private string[] actions;
        private FontSize _fontElement;
        /// <summary>
        /// Resolved on first access and cached, so it reflects the widget set at that moment; it
        /// needs widget to be set and fontSize to have at least one entry.
        /// </summary>
        private FontSize fontElement
        {
            get
            {
                if (_fontElement == null)
                {
                    // Used when no key equals the widget's font family.
                    _fontElement = this.fontSize[0];
                    foreach (FontSize font in this.fontSize)
                    {
                        if (widget.font.family == font.key)
                        {
                            _fontElement = font;
                            break;
                        }
                    }
                }
                return _fontElement;
            }
        }

        public string Tooltip { get; private set; }
        public GameObject GameObject => this.gameObject;
        public Collider Collider => null;

        public void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang)
        {
            // The cast assumes the overlay's widget is a text widget; any other widget type throws
            // InvalidCastException.
            this.SetInfo((Core.TourModules.OverlayModule.Overlay.OverlayTextWidget)overlay.widget, overlay.actions, overlay.tooltip, lang);
        }

        public void SetInfo(Core.TourModules.OverlayModule.Overlay.OverlayTextWidget widget, string[] actions, StringI18n? tooltip, string lang)
        {
            this.widget = widget;
            this.actions = actions;
            // Every call adds another reticle component to the button: the action variant when
            // actions is non-null, otherwise the no-action variant.
            this.button.gameObject.AddComponent(actions != null ? typeof(UiKit.Reticle.ReticleInfoOverlay) : typeof(UiKit.Reticle.ReticleInfoOverlayWithoutAction));
            this.billboardmode.Billboard = widget.billboardmode;
            // Distance scaling of the text is switched on exactly when widget.perspective is
            // false, using the matched font's size object.
            this.perspective.SetPerspective(!widget.perspective, fontElement.size);
            if (!widget.perspective)
            {
                // The distance-scaled width runs from a quarter to half of the font size; for
                // example, size 0.1 gives 0.025 when near and 0.05 when far.
                this.perspective.SetWidth(widget.font.size * 0.25f, widget.font.size * 0.5f);
            }
            this.text.text = widget.text.GetForLocaleOrDefault(lang);
            this.transform.position = widget.pos;
            this.transform.rotation = widget.q;
            SetFont();
            SetBar();
            // A null leg hides the line.
            lineController.SetInfo(widget.leg);
            if (tooltip.HasValue)
                this.Tooltip = tooltip.Value.GetForLocaleOrDefault(lang);
            else
                this.Tooltip = null;
        }

        private void SetFont()
        {
            Core.TourModules.OverlayModule.Overlay.Font font = this.widget.font;
            this.text.font = this.fontElement.font;
            // The matched size object's Get turns the widget's font size into the value assigned
            // to the TextMeshPro font size.
            this.text.fontSize = this.fontElement.size.Get(font.size);
            if (font.bold && font.italic)
                this.text.fontStyle = TMPro.FontStyles.Bold | TMPro.FontStyles.Italic;
            else if (font.bold)
                this.text.fontStyle = TMPro.FontStyles.Bold;
            else if (font.italic)
                this.text.fontStyle = TMPro.FontStyles.Italic;
            else
                this.text.fontStyle = TMPro.FontStyles.Normal;
            var textRect = this.text.GetComponent<RectTransform>();
            if (font.align == Core.TourModules.OverlayModule.Overlay.Font.Aligment.Left)
            {
                this.text.alignment = TMPro.TextAlignmentOptions.Left;
            }
            else if (font.align == Core.TourModules.OverlayModule.Overlay.Font.Aligment.Right)
            {
                this.text.alignment = TMPro.TextAlignmentOptions.Right;
            }
            else
            {
                this.text.alignment = TMPro.TextAlignmentOptions.Center;
            }
            // Clears any offset of the text rect from its anchor.
            textRect.anchoredPosition = Vector2.zero;
            this.text.color = font.color;
            if (font.outline != null)
            {
                this.text.outlineColor = font.outline.color;
                // The outline width is taken relative to the font size and capped at 1; for
                // example, width 0.02 at size 0.1 gives 0.2.
                this.text.fontMaterial.SetFloat("_OutlineWidth", Mathf.Min(font.outline.width / font.size, 1));
            }
            else
            {
                this.text.outlineWidth = 0;
            }
        }

        private void SetBar()
        {
            Core.TourModules.OverlayModule.Overlay.Bar bar = this.widget.bar;
            if (bar == null)
            {
                this.barImage.gameObject.SetActive(false);
                this.borderImage.gameObject.SetActive(false);
                return;
            }
            this.barImage.gameObject.SetActive(true);
            this.barImage.color = bar.color;
            // Divides bar padding by CANVASSCALE to get canvas units, and truncates it to an int
            // because RectOffset takes ints.
            int padding = (int)(bar.padding / OverlayView.CANVASSCALE);
            this.buttonLayout.padding = new RectOffset(padding, padding, padding, padding);

            // A border is drawn only when it exists, is not fully transparent and has a positive
            // width; Update applies the same test for rounding.
            if (bar.border != null && bar.border.color.a > float.Epsilon && bar.border.width > float.Epsilon)
            {
                this.borderImage.gameObject.SetActive(true);
                this.borderImage.color = bar.border.color;
                var rect = this.borderImage.GetComponent<RectTransform>();
                // The border rect reaches beyond the bar by the border width on every side.
                var padd = bar.border.width / OverlayView.CANVASSCALE * Vector2.one;
                rect.offsetMin = -padd;
                rect.offsetMax = padd;
                float borderWidth = bar.border.width / OverlayView.CANVASSCALE;
                this.borderImage.BorderWidth = borderWidth+1;
            }
            else
            {
                this.borderImage.gameObject.SetActive(false);
            }
        }

        void Update()
        {
            if (this.widget == null)
                return;
            if (this.widget.bar != null)
            {
                if (this.widget.bar.aspect_ratio != null)
                {
                    float shortSide;
                    float longSide;
                    bool isVert;
                    // Finds the shorter button side, so the ratio can be applied as long over
                    // short in either orientation.
                    if (this.button.rect.width < this.button.rect.height)
                    {
                        shortSide = this.button.rect.width;
                        longSide = this.button.rect.height;
                        isVert = true;
                    }
                    else
                    {
                        shortSide = this.button.rect.height;
                        longSide = this.button.rect.width;
                        isVert = false;
                    }
                    // Grows whichever side is too small so that long/short equals aspect_ratio;
                    // for example, a 100x40 button with ratio 2 gives 40*2=80, which is not above
                    // 100, so the short side becomes 50 and the minimum is 100x50.
                    if (shortSide * widget.bar.aspect_ratio > longSide)
                        longSide = shortSide * (float)widget.bar.aspect_ratio;
                    else
                        shortSide = longSide / (float)widget.bar.aspect_ratio;
                    // Needs a LayoutElement on the button; the new minimum sizes take effect
                    // through the layout group, and the following frame reads the resulting rect.
                    var buttonElement = this.button.gameObject.GetComponent<LayoutElement>();
                    buttonElement.minWidth = isVert ? shortSide : longSide;
                    buttonElement.minHeight = isVert ? longSide : shortSide;
                }
            }
            if (widget.bar != null)
            {
                // Treats radius as a percentage of the shorter button side.
                float curRadius = widget.bar.radius / 100 * Mathf.Min(this.button.rect.height, this.button.rect.width);
                if (widget.bar.border != null && widget.bar.border.color.a > float.Epsilon && widget.bar.border.width > float.Epsilon)
                {
                    this.borderRounded.Radius = curRadius;
                    float borderWidth = widget.bar.border.width  / OverlayView.CANVASSCALE;
                    // The inner bar's radius shrinks by the border width so it sits inside the
                    // border's curve, and it is clamped at zero.
                    this.barRounded.SetRound(Mathf.Max(curRadius - borderWidth, 0));
                }
                else
                {
                    this.barRounded.SetRound(curRadius);
                }
            }
        }

        public void Click()
        {
            // Both intents carry the element's own world position, not the point that was hit.
            if (this.actions != null)
                this.overlayPresenter.Dispatch(new OverlayIntent.Action(this.actions, this.transform.position));
            else
                this.overlayPresenter.Dispatch(new OverlayIntent.NoAction(this.transform.position));
        }
    }
}
