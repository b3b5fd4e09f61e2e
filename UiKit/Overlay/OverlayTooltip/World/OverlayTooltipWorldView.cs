/*
 * World-anchored tooltip. Show subscribes Render to the presenter state, and Hide disposes the
 * subscription. Render animates the panel in or out, places it at the state's world position each
 * time, and picks the side of the anchor from that position projected to screen.
 */
using System;
using UiKit.AnimationView;
using UiKit.Base;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Overlay.OverlayTooltip.World
{
    public class OverlayTooltipWorldView : BaseView
    {
        [SerializeField] HasCanvasGroup parentWorld;
        [SerializeField] RectTransform aligmentWorld;
        [SerializeField] TMPro.TextMeshProUGUI textWorld;
        readonly CompositeDisposable disposable = new();
        /// <summary>
        /// Tracks whether the panel was last animated in.
        /// </summary>
        bool showWorld;

        AnimationViewController animationViewController = new AnimationViewController(0.1f);
        [Inject] CameraMarker cameraMarker;
        [Inject] OverlayTooltipWorldPresenter overlayTooltipWorldPresenter;

        public override void ClickClose()
        {
        }

        public override void Hide()
        {
            Unsubscribe();
        }

        public override void Show()
        {
            Subscribe(overlayTooltipWorldPresenter.State);
        }

        protected void Subscribe(IObservable<OverlayTooltipWorldState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            disposable.Clear();
        }

        bool IsPointLeft(Vector3 screenPosition)
        {
            // Integer half of the camera pixel width; screen x below it counts as left.
            return screenPosition.x < cameraMarker.Camera.pixelWidth / 2;
        }

        void SetLeft(RectTransform rect)
        {
            rect.pivot = Vector2.right;
            rect.anchoredPosition = new Vector2(-10, 10);
        }

        void SetRight(RectTransform rect)
        {
            rect.pivot = Vector2.zero;
            rect.anchoredPosition = new Vector2(10, 10);
        }

        /// <summary>
        /// The side is re-picked only when the text changes. Hiding leaves textWorld.text in place,
        /// so showing the same text again at another spot keeps the earlier side. Example: "A"
        /// appears at screen x 300 on a 1920 camera, so it opens to the right; after a hide, "A" at
        /// x 1500 still opens to the right. The position is assigned on every visible state.
        /// </summary>
        void Render(OverlayTooltipWorldState state)
        {
            if (state == null || string.IsNullOrEmpty(state.TextWorld))
            {
                if (showWorld)
                {
                    animationViewController.CreateAnimationView(parentWorld, false, false);
                    showWorld = false;
                    return;
                }
            }
            else
            {
                if (!showWorld)
                {
                    animationViewController.CreateAnimationView(parentWorld, false, true);
                    showWorld = true;
                }

                if (textWorld.text != state.TextWorld)
                {
                    if (IsPointLeft(cameraMarker.Camera.WorldToScreenPoint(state.PositionWorld)))
                    {
                        SetRight(aligmentWorld);
                    }
                    else
                    {
                        SetLeft(aligmentWorld);
                    }
                    textWorld.text = state.TextWorld;
                }

                parentWorld.gameObject.transform.position = state.PositionWorld;
            }
        }
    }
}
