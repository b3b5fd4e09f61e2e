/*
 * Turns launch-by-id intents into states. It starts empty and Clear returns it to empty. TryLaunch
 * asks the interactor for an id and stores either the problem as an error state or the id as a
 * launch state.
 */
using UiKit.Base;
using UniRx;

namespace UiKit.LaunchById
{
    public class LaunchByIdPresenter : Presenter<LaunchByIdState, LaunchByIdIntent, ILaunchByIdInteractor>
    {
        public LaunchByIdPresenter(ILaunchByIdInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(LaunchByIdState.CreateEmptyState());

            intents.Where(intent => intent is LaunchByIdIntent.Clear)
                .Select(intent => (LaunchByIdIntent.Clear)intent)
                .Subscribe(Clear);

            intents.Where(intent => intent is LaunchByIdIntent.TryLaunch)
                .Select(intent => (LaunchByIdIntent.TryLaunch)intent)
                .Subscribe(TryLaunch);
        }

        private void TryLaunch(LaunchByIdIntent.TryLaunch obj)
        {
            // The left handler receives the problem and the right handler the parsed id; input
            // such as "tour 42" ends in a launch state holding 42.
            interactor.GetTourId(obj.InputText)
                .Match(
                    error => SetState(LaunchByIdState.CreateErrorState(error)),
                    tourId => SetState(LaunchByIdState.CreateLaunchState(tourId)));
        }

        private void Clear(LaunchByIdIntent.Clear obj)
        {
            SetState(LaunchByIdState.CreateEmptyState());
        }
    }
}
