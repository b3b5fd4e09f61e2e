/*
 * Dimming layer whose visibility follows the fade presenter. While shown, it animates the canvas
 * group in whenever the state has a view and out otherwise. A click on it asks the presenter to
 * close that view. Hide only drops the state subscription.
 */
using System;
using UiKit.AnimationView;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Fade
{
    public class FadeView : BaseView
    {
        [SerializeField] private HasCanvasGroup hasCanvasGroup;
        [Inject] private FadePresenter fadePresenter;
        private CompositeDisposable disposablePresenter = new CompositeDisposable();
        
        private AnimationViewController animationViewController = new AnimationViewController(0.3f);

        public override void Hide()
        {
            Unsubscribe();
        }

        public override void Show()
        {
            Subscribe(fadePresenter.State);
        }

        public override void ClickClose()
        {
            // Does nothing before the first state or when no window is recorded, so a click with
            // nothing beneath the fade is ignored.
            if (fadePresenter.State.HasValue && fadePresenter.State.Value.View != null)
            {
                fadePresenter.Dispatch(new FadeIntent.Click(fadePresenter.State.Value.View));
            }
        }

        protected void Subscribe(IObservable<FadeState> obs)
        {
            obs.Subscribe(Render).AddTo(disposablePresenter);
        }

        protected void Unsubscribe()
        {
            disposablePresenter.Clear();
        }

        private void Render(FadeState state)
        {
            animationViewController.CreateAnimationView(hasCanvasGroup, false,
                state != null && state.ShowFade);
        }
    }
}
