/*
 * Keeps a state whose view is the latest window reported by the interactor, starting with none.
 * Click intents are turned into closing the view they carry.
 */
using System;
using UiKit.Base;
using UniRx;

namespace UiKit.Fade
{
    public class FadePresenter : Presenter<FadeState, FadeIntent, IFadeInteractor>
    {
        public FadePresenter(IFadeInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // A null view means no fade is shown until the interactor first emits a window.
            SetState(new FadeState(null));

            intents.Where(intent => intent is FadeIntent.Click)
                .Select(intent => (FadeIntent.Click)intent)
                .Subscribe(Click);

                interactor.GetBaseViewAsObservable().Subscribe(ChangeView);
        }

        private void ChangeView(BaseView obj)
        {
            SetState(new FadeState(obj));
        }

        private void Click(FadeIntent.Click obj)
        {
            interactor.CloseWindow(obj.View);
        }
    }
}
