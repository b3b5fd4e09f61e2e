/*
 * Screen-space tooltip that follows the mouse pointer. Show subscribes Render to the presenter
 * state, and Hide disposes that subscription through the shared CompositeDisposable, which Clear
 * leaves usable for the next Show. Render toggles the panel animation and picks which side of the
 * cursor the box opens on, while Update keeps the panel on the pointer as long as showUI is set.
 */
using System;
using UiKit.AnimationView;
using UiKit.Base;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace UiKit.Overlay.OverlayTooltip.UI
{
    public class OverlayTooltipUIView : BaseView
    {
        [SerializeField] HasCanvasGroup parentUI;
        [SerializeField] RectTransform aligmentUI;
        [SerializeField] TMPro.TextMeshProUGUI textUI;
        [SerializeField] InputActionReference mousePositionReference;
        readonly CompositeDisposable disposable = new();
        /// <summary>
        /// Mirrors whether the panel was last animated in, so each animation is started only on a
        /// change.
        /// </summary>
        bool showUI;

        AnimationViewController animationViewController = new AnimationViewController(0.1f);
        [Inject] CameraMarker cameraMarker;
        [Inject] OverlayTooltipUIPresenter overlayTooltipUIPresenter;

        public override void ClickClose()
        {
        }

        public override void Hide()
        {
            Unsubscribe();
        }

        public override void Show()
        {
            Subscribe(overlayTooltipUIPresenter.State);
        }

        protected void Subscribe(IObservable<OverlayTooltipUIState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            disposable.Clear();
        }

        void Update()
        {
            if (showUI)
            {
                parentUI.transform.position = ReadInputAction.ReadVector2Value(mousePositionReference);
            }
        }

        bool IsPointLeft(Vector3 screenPosition)
        {
            // pixelWidth / 2 is integer division, so with a width of 1921 the split falls at 960.
            return screenPosition.x < cameraMarker.Camera.pixelWidth / 2;
        }

        void SetLeft(RectTransform rect)
        {
            // Pivot at the right edge, offset (−10, 10): the box opens up and to the left of its
            // anchor.
            rect.pivot = Vector2.right;
            rect.anchoredPosition = new Vector2(-10, 10);
        }

        void SetRight(RectTransform rect)
        {
            // Pivot at the bottom-left, offset (10, 10): the box opens up and to the right.
            rect.pivot = Vector2.zero;
            rect.anchoredPosition = new Vector2(10, 10);
        }

        /// <summary>
        /// Empty text plays the hiding animation only if the panel is shown; the text itself is
        /// left as is. Side example on a 1920-pixel camera: a pointer at x 500 is below 960, so
        /// SetRight puts the box to the right of the cursor and keeps it on screen. The side is
        /// re-picked on every non-empty state.
        /// </summary>
        void Render(OverlayTooltipUIState state)
        {
            if (state == null || string.IsNullOrEmpty(state.TextUI))
            {
                if (showUI)
                {
                    animationViewController.CreateAnimationView(parentUI, false, false);
                    showUI = false;
                    return;
                }
            }
            else
            {
                if (!showUI)
                {
                    animationViewController.CreateAnimationView(parentUI, false, true);
                    showUI = true;
                }

                if (IsPointLeft(ReadInputAction.ReadVector2Value(mousePositionReference)))
                {
                    SetRight(aligmentUI);
                }
                else
                {
                    SetLeft(aligmentUI);
                }

                textUI.text = state.TextUI;
            }
        }
    }
}
