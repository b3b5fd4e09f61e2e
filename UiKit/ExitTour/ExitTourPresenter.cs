/*
 * Connects the exit-tour view to its interactor. Bind first sets an inactive state, then turns
 * each value from the interactor's escape stream into a new state and forwards each of the three
 * intent kinds to the matching interactor call. The view dispatches intents and renders State.
 * After the initial state, only the interactor's boolean stream changes state here.
 */
using UiKit.Toast;
using UiKit.Base;
using UniRx;
using Zenject;

namespace UiKit.ExitTour
{
    public class ExitTourPresenter : Presenter<ExitTourState, ExitTourIntent, IExitTourInteractor>
    {
        public ExitTourPresenter(IExitTourInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(ExitTourState.CreateEmptyState());

            interactor.GetEscapeAsObservable().Subscribe(ChangeState);

            // Each filter and cast pair picks one intent subclass, so every intent reaches exactly
            // one handler by its runtime type.
            intents.Where(intent => intent is ExitTourIntent.ExitButtonDown)
                .Select(intent => (ExitTourIntent.ExitButtonDown)intent)
                .Subscribe(ExitButtonDown);

            intents.Where(intent => intent is ExitTourIntent.ExitButtonUp)
                .Select(intent => (ExitTourIntent.ExitButtonUp)intent)
                .Subscribe(ExitButtonUp);

            intents.Where(intent => intent is ExitTourIntent.ExitTour)
                .Select(intent => (ExitTourIntent.ExitTour)intent)
                .Subscribe(ExitTour);
        }

        private void ExitTour(ExitTourIntent.ExitTour obj)
        {
            interactor.ExitTour();
        }

        private void ExitButtonUp(ExitTourIntent.ExitButtonUp obj)
        {
            interactor.ExitButtonUp();
        }

        private void ExitButtonDown(ExitTourIntent.ExitButtonDown obj)
        {
            interactor.ExitButtonDown();
        }

        private void ChangeState(bool obj)
        {
            SetState(ExitTourState.ChangeState(obj));
        }
    }
}
