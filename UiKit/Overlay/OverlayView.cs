/*
 * Renders overlay state as scene objects. When a new overlay dictionary arrives, it destroys the
 * old elements, creates one prefab per widget type, injects and configures each one, and sends the
 * element map back to the presenter. A separate toggle state supplies a list of type names to
 * hide, and UpdateView applies that list after either kind of render. Hide unsubscribes, destroys
 * the elements, resets both presenters and releases this view's preview cache.
 */
namespace UiKit.Overlay
{
    using System;
    using System.Collections.Generic;
    using UniRx;
    using UiKit.Base;
    using UnityEngine;
    using global::Zenject;
    using UiKit.Zenject;
    using Core.TourModules.OverlayModule;
    using UiKit.Action.ToggleOverlay;
    using SharedGateways.PreviewImage;
    using Cysharp.Threading.Tasks;

    /// <summary>
    /// Instantiates an element per overlay, applies type hiding, and clears everything when hidden.
    /// </summary>
    public class OverlayView : BaseView, IPreviewUser
    {
        /// <summary>
        /// Elements divide world-unit sizes by this value to get canvas units.
        /// </summary>
        public const float CANVASSCALE = 0.001f;
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        /// <summary>
        /// Elements are keyed by overlay key, and this same instance is dispatched to the
        /// presenter, so clearing it also changes what listeners holding the reference see.
        /// </summary>
        private readonly Dictionary<string, IOverlayElement> elements = new Dictionary<string, IOverlayElement>();

        [Inject]
        private OverlayPresenter overlayPresenter;
        [Inject]
        private ToggleOverlayPresenter toggleOverlayPresenter;
        [Inject]
        private DiContainer container;
        [Inject]
        private GetPreviewImageUseCase getPreviewImageUseCase;

        [SerializeField]
        private OverlayPolylineElement polylinePrefab;
        [SerializeField]
        private OverlayPolygonElement polygonPrefab;
        [SerializeField]
        private OverlayEllipseElement ellipsePrefab;
        [SerializeField]
        private OverlayImageElement imagePrefab;
        [SerializeField]
        private OverlayTextElement textPrefab;

        /// <summary>
        /// Holds the reference of the last rendered dictionary, and null means the next non-empty
        /// state triggers a rebuild.
        /// </summary>
        private Dictionary<string, Core.TourModules.OverlayModule.Overlay> cashOverlays;
        /// <summary>
        /// Holds the type names from the toggle state, and null or an empty list shows every
        /// element.
        /// </summary>
        private List<string> hideOverlay;

        public override void ClickClose()
        {
        }

        public override void Show()
        {
            // Both subscriptions are bound to disposable so Hide stops rendering before destroying
            // elements.
            this.overlayPresenter.State.Subscribe(this.Render).AddTo(this.disposable);
            this.toggleOverlayPresenter.State.Subscribe(this.Render).AddTo(this.disposable);
        }

        public override void Hide()
        {
            this.disposable.Clear();
            this.DestroyElements();
            // The cache is reset so the next Show rebuilds even if the presenter still holds the
            // same dictionary.
            cashOverlays = null;
            // Hiding restores all overlay types and clears overlays so the next Show starts fresh.
            this.toggleOverlayPresenter.Dispatch(new ToggleOverlayIntent.ShowAll());
            this.overlayPresenter.Dispatch(new OverlayIntent.Reset());
            // Releases the preview entries that were requested through this view as the preview
            // user.
            this.getPreviewImageUseCase.ClearCache(this);
        }

        /// <summary>
        /// Image elements receive this method as their texture loader, so their requests go through
        /// this view's cache entry.
        /// </summary>
        public async UniTask<Sprite> GetPreview(Uri uri, bool canBeNull)
        {
            return await this.getPreviewImageUseCase.GetPreview(this, uri, canBeNull);
        }

        private void Render(OverlayState state)
        {
            // Empty or missing overlays destroy elements but leave active state unchanged.
            if (state == null || state.Overlays == null || state.Overlays.Count == 0)
            {
                this.DestroyElements();
                return;
            }
            // The active flag is set before the reference check, so visibility changes still apply
            // when the elements are kept.
            this.gameObject.SetActive(state.IsShow);
            // Elements are rebuilt only when a new dictionary arrives; visibility or language
            // changes alone do not re-render text.
            if (state.Overlays == cashOverlays)
                return;
            this.DestroyElements();
            cashOverlays = state.Overlays;
            foreach (var entity in state.Overlays)
            {
                // Entries with a null value or widget are skipped without a log, while unknown
                // widget types are logged below.
                if (entity.Value != null && entity.Value.widget != null)
                {
                    IOverlayElement element = null;
                    if (entity.Value.widget is Core.TourModules.OverlayModule.Overlay.OverlayPolylineWidget)
                    {
                        element = Instantiate(this.polylinePrefab, this.transform);
                    }
                    else if (entity.Value.widget is Core.TourModules.OverlayModule.Overlay.OverlayPolygonWidget)
                    {
                        element = Instantiate(this.polygonPrefab, this.transform);
                    }
                    else if (entity.Value.widget is Core.TourModules.OverlayModule.Overlay.OverlayEllipseWidget)
                    {
                        element = Instantiate(this.ellipsePrefab, this.transform);
                    }
                    else if (entity.Value.widget is Core.TourModules.OverlayModule.Overlay.OverlayImageWidget)
                    {
                        element = Instantiate(this.imagePrefab, this.transform);
                        ((OverlayImageElement)element).GetTextureFunc = this.GetPreview;
                    }
                    else if (entity.Value.widget is Core.TourModules.OverlayModule.Overlay.OverlayTextWidget)
                    {
                        element = Instantiate(this.textPrefab, this.transform);
                    }
                    if (element != null)
                    {
                        // The name joins the overlay key and the full widget type name, e.g. key
                        // a1 with a text widget gives a1_ followed by that type name.
                        element.GameObject.name = $"{entity.Key}_{entity.Value.widget.GetType()}";
                        // Injection must precede SetInfo, because SetInfo and child Updates use
                        // injected presenters and camera markers.
                        container.Inject(element);
                        // Inactive children are included, so components on disabled objects also
                        // receive their dependencies.
                        foreach (var r in element.GameObject.GetComponentsInChildren<INeedInjectBeforeUse>(true))
                        {
                            container.Inject(r);
                        }

                        element.SetInfo(entity.Value, state.Lang);
                        // Duplicate keys cannot occur, since the source is a dictionary and
                        // elements are cleared first.
                        elements.Add(entity.Key, element);
                    }
                    else
                    {
                        Debug.Log("!!! unknow overlay type id=" + entity.Key);
                    }
                }
            }
            // The same dictionary instance is shared downstream, not a copy.
            overlayPresenter.Dispatch(new OverlayIntent.ChangeOverlayElements(elements));
            // New elements start active, so the current hide list is applied to them right away.
            UpdateView();
        }

        private void Render(ToggleOverlayState state)
        {
            // A null toggle state is treated as hiding nothing.
            hideOverlay = state == null? null : state.HideOverlay;
            this.UpdateView();
        }

        private void UpdateView()
        {
            if (elements == null)
                return;
            if (this.hideOverlay == null || hideOverlay.Count == 0)
            {
                foreach (var element in elements.Values)
                {
                    element.GameObject.SetActive(true);
                }
            }
            else
            {
                foreach (var element in elements.Values)
                {
                    bool isSame = false;
                    // The loop runs over every listed name even after a match, e.g. with text and
                    // image listed, text and image elements are hidden and the other elements are
                    // shown.
                    foreach (var type in hideOverlay)
                    {
                        // An element is hidden if any listed type names its element class.
                        isSame = isSame || IsSame(element, type);
                    }
                    element.GameObject.SetActive(!isSame);
                }
            }
        }
        
        /// <summary>
        /// A name that matches none of these classes hides nothing.
        /// </summary>
        private bool IsSame(IOverlayElement element, string type)
        {
            // Type names must match these lowercase strings exactly.
            return (element is OverlayPolylineElement && type == "polyline")
                || (element is OverlayPolygonElement && type == "polygon")
                || (element is OverlayEllipseElement && type == "ellipse")
                || (element is OverlayImageElement && type == "image")
                || (element is OverlayTextElement && type == "text");
        }

        private void DestroyElements()
        {
            foreach (var element in elements)
            {
                // Unity destroys the objects at the end of the frame, so they remain until then,
                // but the map below is emptied immediately.
                Destroy(element.Value.GameObject);
            }

            elements.Clear();
            // Listeners are told about the now empty set.
            overlayPresenter.Dispatch(new OverlayIntent.ChangeOverlayElements(elements));
        }
    }
}
