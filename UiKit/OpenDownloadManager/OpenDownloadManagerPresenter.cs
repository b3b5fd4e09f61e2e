/*
 * Keeps the download-manager button state in step with tour badge changes. Bind subscribes to the
 * interactor stream, and each item, whichever side of the Either it holds, is folded into the
 * current state through the matching OpenDownloadManagerState.ChangeTourStatus overload.
 */
using Domain.Entities;
using Domain.UseCases.TourCases;
using UiKit.Base;
using UniRx;

namespace UiKit.OpenDownloadManager
{
    public class OpenDownloadManagerPresenter
        : Presenter<OpenDownloadManagerState, OpenDownloadManagerIntent, IOpenDownloadManagerInteractor>
    {
        public OpenDownloadManagerPresenter(IOpenDownloadManagerInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            interactor
                .ObserveAvailableToursChanges()
                .Subscribe(ToursStatusChanges);
        }

        /// <summary>
        /// Bind sets no initial state, so State.Value can be null on the first item; both
        /// ChangeTourStatus overloads accept a null previous state.
        /// </summary>
        void ToursStatusChanges(Either<TourIsUnavailableForUser, TourBadge> obj)
        {
            obj.Match(
                    unavailable => { SetState(OpenDownloadManagerState.ChangeTourStatus(State.Value, unavailable)); },
                    tour => { SetState(OpenDownloadManagerState.ChangeTourStatus(State.Value, tour)); }
            );
        }
    }
}
