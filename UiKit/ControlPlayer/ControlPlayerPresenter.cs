/*
 * Publishes the current title as control player state. It starts from an empty title and wraps
 * each title from the interactor in a new state, which SetState then publishes.
 */
using UiKit.Base;
using UniRx;

namespace UiKit.ControlPlayer
{
    public class ControlPlayerPresenter : Presenter<ControlPlayerState, ControlPlayerIntent, IControlPlayerInteractor>
    {
        public ControlPlayerPresenter(IControlPlayerInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetTitle(string.Empty);
            interactor.TitleAsObservable().Subscribe(SetTitle);
        }
        
        private void SetTitle(string title)
        {
            SetState(ControlPlayerState.CreateState(title));
        }
    }
}
