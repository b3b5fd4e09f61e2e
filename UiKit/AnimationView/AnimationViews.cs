/*
 * Fades a group of BaseViews together, and switches views without a CanvasGroup on or off at once.
 * Unlike the single-view animation, each fade starts from fully hidden or fully shown and always
 * lasts maxTime. Views that another animation later claims through FinishSame go into ignoreView
 * and are left alone from then on, while the rest of the group keeps fading.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UiKit.Base;
using UnityEngine;

namespace UiKit.AnimationView
{
    public class AnimationViews : IAnimationView
    {
        /// <summary>
        /// The views sequence is enumerated many times, including every frame of the fade, so a
        /// lazy sequence is evaluated again each time.
        /// </summary>
        private readonly IEnumerable<BaseView> views;
        private readonly bool immediately;
        private readonly bool active;
        private readonly float maxTime;
        public bool Finished { get; private set; }

        private readonly List<BaseView> ignoreView = new List<BaseView>();

        public AnimationViews(IEnumerable<BaseView> views, bool immediately, bool active, float maxTime)
        {
            this.views = views;
            this.immediately = immediately;
            this.active = active;
            this.maxTime = maxTime;
        }

        private IEnumerable<CanvasGroup> canvasGroups()
        {
            foreach (var view in views)
            {
                if (view.CanvasGroup != null)
                {
                    yield return view.CanvasGroup;
                }
            }
        }
        
        /// <summary>
        /// These filters rerun on each enumeration, so a view whose CanvasGroup appears or
        /// disappears mid-fade moves between the two sets.
        /// </summary>
        private IEnumerable<BaseView> withCanvasGroups()
        {
            foreach (var view in views)
            {
                if (view.CanvasGroup != null)
                {
                    yield return view;
                }
            }
        }
        
        private IEnumerable<BaseView> withoutCanvasGroup()
        {
            foreach (var view in views)
            {
                if (view.CanvasGroup == null)
                {
                    yield return view;
                }
            }
        }

        public async UniTask Execute()
        {
            if (immediately)
            {
                foreach (var view in views)
                {
                    if (view.CanvasGroup != null)
                    {
                        view.CanvasGroup.alpha = active ? 1f : 0f;
                        view.CanvasGroup.interactable = active;
                    }
                    view.gameObject.SetActive(active);
                }
                return;
            }

            foreach (var view in withoutCanvasGroup())
            {
                view.gameObject.SetActive(active);
            }

            var time = maxTime;
            var currentTime = 0f;
            // The start alpha is fixed rather than read from the view: showing starts at 0 and
            // hiding at 1, even when a view was already half faded.
            var startAlpha = active ? 0f : 1f;
            var finishAlpha = active ? 1f : 0f;
            foreach (var view in withCanvasGroups())
            {
                // Views stay non-interactable during the fade and become interactable only at the
                // end, and only when showing.
                view.CanvasGroup.interactable = false;
                view.gameObject.SetActive(true);
            }

            while (currentTime < time)
            {
                foreach (var view in withCanvasGroups())
                {
                    if (!ignoreView.Contains(view))
                    {
                        // For example, when showing with maxTime 0.3, alpha is 0.5 at currentTime
                        // 0.15.
                        view.CanvasGroup.alpha = Mathf.Lerp(startAlpha, finishAlpha, currentTime / time);
                    }
                }
                currentTime += Time.deltaTime;
                await UniTask.Yield(PlayerLoopTiming.Update);
            }

            // Ignored views receive no final alpha, interactable flag or active state, so the
            // animation that claimed them decides how they end.
            foreach (var view in withCanvasGroups())
            {
                if (!ignoreView.Contains(view))
                {
                    view.CanvasGroup.alpha = finishAlpha;
                    view.CanvasGroup.interactable = active;
                    view.gameObject.SetActive(active);
                }
            }
            // Once Finished is set, FinishSame has no effect on this group.
            Finished = true;
        }

        /// <summary>
        /// Only a BaseView that belongs to this group can be claimed. Other IHasCanvasGroup types
        /// and repeated claims are ignored, and the rest of the group keeps running.
        /// </summary>
        public void FinishSame(IHasCanvasGroup hasCanvas)
        {
            if (Finished) return;
            if (!(hasCanvas is BaseView))
            {
                return;
            }
            var view = hasCanvas as BaseView;
            if (!views.Contains(view))
            {
                return;
            }
            if (ignoreView.Contains(view))
            {
                return;
            }
            ignoreView.Add(view);
        }
    }
}
