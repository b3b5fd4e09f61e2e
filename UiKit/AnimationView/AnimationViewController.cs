/*
 * Starts view animations and keeps a list of those still running, so a new animation can cut short
 * an older one on the same view. Each overload first tells running animations to finish for the
 * affected views. It then runs the new animation to its end and removes it from the list.
 * Immediate animations are never listed, since they complete inside Execute.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UiKit.Base;

namespace UiKit.AnimationView
{
    public class AnimationViewController
    {
        private readonly float maxTime;
        private readonly List<IAnimationView> animations = new List<IAnimationView>();

        /// <summary>
        /// maxTime is the length of a full fade in seconds, 0.3 by default.
        /// </summary>
        public AnimationViewController(float maxTime = 0.3f)
        {
            this.maxTime = maxTime;
        }

        private void FinishSame(IHasCanvasGroup view)
        {
            foreach (var animation in animations)
            {
                animation.FinishSame(view);
            }
        }
        
        public async UniTask CreateAnimationView(IHasCanvasGroup view, bool immediately, bool active)
        {
            var animationView = new AnimationView(view, immediately, active, maxTime);
            FinishSame(view);
            if (!immediately)
            {
                animations.Add(animationView);
            }
            await animationView.Execute();
            
            if (!immediately)
            {
                animations.Remove(animationView);
            }
        }

        public async UniTask CreateAnimationView(IEnumerable<BaseView> views, bool immediately, bool active)
        {
            var animationView = new AnimationViews(views, immediately, active, maxTime);
            // Each view in the group is offered to the running animations before the new group
            // animation is added, so the new animation does not cut its own views.
            foreach (var view in views)
            {
                FinishSame(view);
            }
            
            if (!immediately)
            {
                animations.Add(animationView);
            }
            
            await animationView.Execute();
            
            if (!immediately)
            {
                animations.Remove(animationView);
            }
        }
    }
}
