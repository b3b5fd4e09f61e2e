/*
 * Subscribes to the interactor's tour-change stream and to the inherited intents stream, both
 * inside Bind. Tour changes are passed to the DownloadManagerState reducers, and each result is
 * stored with SetState. Every intent is checked against each type filter, and a match calls one
 * interactor method with the intent's fields. None of the handlers returns a value or touches
 * state, so the list changes only when the interactor reports tour changes.
 */
using System.Linq;
using Domain.Entities;
using Domain.UseCases.CachingCases;
using Domain.UseCases.TourCases;
using UiKit.Base;
using UniRx;
using Zenject;

namespace UiKit.DownloadManager {
    /// <summary>
    /// Keeps the list state in line with live tour badge changes and sends each intent type to the
    /// matching interactor call.
    /// </summary>
    public class DownloadManagerPresenter : Presenter<DownloadManagerState, DownloadManagerIntent, IDownloadManagerInteractor>
    {
        /// <summary>
        /// The interactor goes to the base class, which exposes it as the interactor field used by
        /// every handler below.
        /// </summary>
        public DownloadManagerPresenter(IDownloadManagerInteractor interactor) : base(interactor)
        {
        }

        /// <summary>
        /// Every subscription the presenter makes is created here, so a handler is reached only
        /// through the filters below.
        /// </summary>
        protected override void Bind() {
            // Each badge change, or an unavailable tour, is folded into the current state through
            // the reducers.
            interactor.ObserveAvailableToursChanges()
                .Subscribe(TourChanged);
            // One filtered subscription per intent type; an intent type with no subscription here
            // would be dropped silently.
            intents
                .Where(intent => intent is DownloadManagerIntent.DeleteAll)
                .Select(intent => (DownloadManagerIntent.DeleteAll)intent)
                .Subscribe(DeleteAllIntent);
            intents
                .Where(intent => intent is DownloadManagerIntent.Delete)
                .Select(intent => (DownloadManagerIntent.Delete)intent)
                .Subscribe(DeleteIntent);
            intents
                .Where(intent => intent is DownloadManagerIntent.UpdateAll)
                .Select(intent => (DownloadManagerIntent.UpdateAll)intent)
                .Subscribe(UpdateAllIntent);
            intents
                .Where(intent => intent is DownloadManagerIntent.Update)
                .Select(intent => (DownloadManagerIntent.Update)intent)
                .Subscribe(UpdateIntent);
            intents
                .Where(intent => intent is DownloadManagerIntent.CancelAndDeleteAll)
                .Select(intent => (DownloadManagerIntent.CancelAndDeleteAll)intent)
                .Subscribe(CancelAndDeleteAllIntent);
            intents
                .Where(intent => intent is DownloadManagerIntent.CancelAndDelete)
                .Select(intent => (DownloadManagerIntent.CancelAndDelete)intent)
                .Subscribe(CancelAndDeleteIntent);
            intents
                .Where(intent => intent is DownloadManagerIntent.Pause)
                .Select(intent => (DownloadManagerIntent.Pause)intent)
                .Subscribe(PauseIntent);
            intents
                .Where(intent => intent is DownloadManagerIntent.Resume)
                .Select(intent => (DownloadManagerIntent.Resume)intent)
                .Subscribe(ResumeIntent);
        }

        /// <summary>
        /// A tour becoming unavailable takes it out of both lists; any other change is sorted by
        /// its status.
        /// </summary>
        private void TourChanged(Either<TourIsUnavailableForUser, TourBadge> change) {
            // Match runs exactly one of the two lambdas. Each reducer reads State.Value at that
            // moment, so consecutive changes build on each other's results.
            change.Match(
                unavailableTour => SetState(DownloadManagerState.ReductorUnavailableTours(State.Value, unavailableTour)),
                tour => SetState(DownloadManagerState.ReductorTours(State.Value, tour))
            );
        }

        /// <summary>
        /// The plural intents pass a whole id collection in one interactor call, while the singular
        /// ones pass one tourId.
        /// </summary>
        private void DeleteAllIntent(DownloadManagerIntent.DeleteAll intent) {
            interactor.DeleteTours(intent.toursId);
        }
        
        private void DeleteIntent(DownloadManagerIntent.Delete intent) {
            interactor.DeleteTour(intent.tourId);
        }
        
        private void UpdateAllIntent(DownloadManagerIntent.UpdateAll intent) {
            // Update and UpdateAll also pass texturesResolution, so the interactor is told which
            // texture quality to fetch.
            interactor.UpdateTours(intent.toursId, intent.texturesResolution);
        }
        
        private void UpdateIntent(DownloadManagerIntent.Update intent) {
            interactor.UpdateTour(intent.tourId, intent.texturesResolution);
        }
        
        private void CancelAndDeleteAllIntent(DownloadManagerIntent.CancelAndDeleteAll intent) {
            // Unlike DeleteAll, this calls the interactor's cancel-download-and-delete variant
            // rather than a plain delete.
            interactor.CancelDownloadAndDeleteTours(intent.toursId);
        }
        
        private void CancelAndDeleteIntent(DownloadManagerIntent.CancelAndDelete intent) {
            interactor.CancelDownloadAndDeleteTour(intent.tourId);
        }
        
        private void PauseIntent(DownloadManagerIntent.Pause intent) {
            // Pause passes only the tour id, while Resume below must supply texturesResolution
            // again.
            interactor.PauseTour(intent.tourId);
        }
        
        private void ResumeIntent(DownloadManagerIntent.Resume intent) {
            // The resolution given on resume is the one the interactor receives for continuing
            // this tour.
            interactor.ResumeTour(intent.tourId, intent.texturesResolution);
        }
    }
}
