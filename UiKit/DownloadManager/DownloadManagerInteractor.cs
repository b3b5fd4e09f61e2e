/*
 * Maps download manager commands onto domain use cases. Pausing only cancels the download, and
 * resuming and updating both start DownloadTour at the chosen texture resolution.
 * Cancel-and-delete cancels first and then deletes. Batch methods repeat the single-tour action
 * for each id in array order, and an empty array does nothing. Tour status changes are passed
 * straight through from GetTourBadgeChanges.
 */
using System;
using Cysharp.Threading.Tasks;
using Domain.Entities;
using Domain.UseCases.CachingCases;
using Domain.UseCases.TourCases;

namespace UiKit.DownloadManager
{
    public class DownloadManagerInteractor : IDownloadManagerInteractor
    {
        private readonly DownloadTour downloadTour;
        private readonly CancelTourDownloading cancelTourDownloading;
        private readonly DeleteTour deleteTour;
        private readonly GetTourBadgeChanges getTourBadgeChanges;
        
        public DownloadManagerInteractor(DownloadTour downloadTour, CancelTourDownloading cancelTourDownloading, DeleteTour deleteTour, GetTourBadgeChanges getTourBadgeChanges)
        {
            this.downloadTour = downloadTour;
            this.cancelTourDownloading = cancelTourDownloading;
            this.deleteTour = deleteTour;
            this.getTourBadgeChanges = getTourBadgeChanges;
        }

        /// <summary>
        /// Each emission is either a tour the user can no longer access or an updated badge;
        /// DownloadManagerState has a reducer for each side.
        /// </summary>
        public IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges() => getTourBadgeChanges.Observe();

        public void CancelDownloadAndDeleteTours(int[] tourIds)
        {
            foreach (var tour in tourIds)
            {
                CancelDownloadAndDeleteTour(tour);
            }
        }

        public void CancelDownloadAndDeleteTour(int tourId)
        {
            // Order matters here: the download is cancelled before deletion is requested for the
            // same id.
            cancelTourDownloading.Execute(tourId);
            deleteTour.Execute(tourId);
        }

        public void DeleteTours(int[] tourIds)
        {
            foreach (var tour in tourIds)
            {
                deleteTour.Execute(tour);
            }
        }

        public void DeleteTour(int tourId)
        {
            deleteTour.Execute(tourId);
        }

        public void UpdateTours(int[] tourIds, int texturesResolution)
        {
            foreach (var tour in tourIds)
            {
                UpdateTour(tour, texturesResolution);
            }
        }

        /// <summary>
        /// Pausing is just a cancel; ResumeTour later restarts through DownloadTour with a
        /// resolution.
        /// </summary>
        public void PauseTour(int tourId)
        {
            cancelTourDownloading.Execute(tourId);
        }

        public void ResumeTour(int tourId, int texturesResolution)
        {
            downloadTour.Execute(tourId, texturesResolution);
        }

        /// <summary>
        /// Identical to ResumeTour: an update is a fresh DownloadTour run at the given resolution.
        /// </summary>
        public void UpdateTour(int tourId, int texturesResolution)
        {
            downloadTour.Execute(tourId, texturesResolution);
        }
    }
}
