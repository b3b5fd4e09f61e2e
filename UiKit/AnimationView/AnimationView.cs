/*
 * Fades one view's CanvasGroup in or out over time, then sets its GameObject active or inactive.
 * Execute runs the fade frame by frame with UniTask. Another caller can end it early through
 * FinishSame, which the controller does when a newer animation for the same view starts. Finished
 * marks either completion or that cut.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace UiKit.AnimationView
{
    public class AnimationView : IAnimationView
    {
        private readonly IHasCanvasGroup view;
        private readonly bool immediately;
        private readonly bool active;
        private readonly float maxTime;
        public bool Finished { get; private set; }
        
        private CanvasGroup CanvasGroup
        {
            get
            {
                return view.CanvasGroup;
            }
        }

        public AnimationView(IHasCanvasGroup view, bool immediately, bool active, float maxTime)
        {
            this.view = view;
            this.immediately = immediately;
            this.active = active;
            this.maxTime = maxTime;
        }

        public void FinishSame(IHasCanvasGroup view)
        {
            if (this.view != view) return;
            Finished = true;
        }

        public async UniTask Execute()
        {
            var finishAlpha = active ? 1f : 0f;
            // When the change is immediate, or there is no CanvasGroup, the end state is applied
            // at once and nothing is awaited.
            if (immediately || CanvasGroup == null)
            {
                if (CanvasGroup != null)
                {
                    CanvasGroup.alpha = finishAlpha;
                    CanvasGroup.interactable = active;
                }
                view.gameObject.SetActive(active);
                return;
            }

            var startAlpha = CanvasGroup.alpha;
            // The duration scales with the alpha still to cover: fading from 0.4 to 1 with maxTime
            // 0.3 takes 0.6 * 0.3 = 0.18 seconds, so a fade resumed from partway keeps the same
            // speed.
            var time = Mathf.Abs(finishAlpha - startAlpha) * maxTime;
            var currentTime = 0f;
            // The view is switched on and set interactable for the whole fade, even when it is
            // fading out.
            view.CanvasGroup.interactable = true;
            view.gameObject.SetActive(true);

            while (currentTime < time)
            {
                CanvasGroup.alpha = Mathf.Lerp(startAlpha, finishAlpha, currentTime / time);
                currentTime += Time.deltaTime;
                await UniTask.Yield(PlayerLoopTiming.Update);
                // A destroyed CanvasGroup ends the loop. A cut through FinishSame returns here
                // too, without applying the final alpha or active state, which leaves those to the
                // newer animation.
                if (CanvasGroup == null)
                {
                    Finished = true;
                }
                if (Finished)
                {
                    return;
                }
            }

            if (CanvasGroup != null)
            {
                CanvasGroup.alpha = finishAlpha;
                CanvasGroup.interactable = active;
            }

            if (view != null)
            {
                view.gameObject.SetActive(active);
            }
            Finished = true;
        }
    }
}
