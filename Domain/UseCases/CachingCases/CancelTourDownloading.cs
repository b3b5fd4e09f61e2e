/*
 * Cancels a tour download by reading the tour's badge once from the repository, rolling its
 * persistence status back, and writing the changed badge back.
 */
using Domain.Contracts;
using Domain.Entities;
using UniRx;

namespace Domain.UseCases.CachingCases
{
    public class CancelTourDownloading
    {
        private readonly IToursRepository tourRepo;

        public CancelTourDownloading(IToursRepository tourRepo)
        {
            this.tourRepo = tourRepo;
        }

        public void Execute(int tourId)
        {
            // Take(1) reads only the current badge, so the later SetTour cannot feed back into
            // this chain. If that first value is a failure (left side), it is dropped and nothing
            // is written.
            tourRepo.GetTour(tourId)
                .Take(1)
                .Where(either => either is RightEither<System.Exception, TourBadge>)
                .Select(x => ((RightEither<System.Exception, TourBadge>) x).Value)
                .Select(StatusTransformation)
                .Subscribe(badge => { tourRepo.SetTour(badge); });
        }

        /// <summary>
        /// An Order status becomes its reverted status. A Downloading status becomes Online,
        /// keeping the bytes already downloaded and the total size. Any other status is written
        /// back unchanged.
        /// </summary>
        private static TourBadge StatusTransformation(TourBadge badge) =>
            badge.PersistenceStatus is TourPersistenceStatus.Order order
                ? badge.CopyWithChangedStatus(order.GetRevertedStatus())
                : badge.PersistenceStatus is TourPersistenceStatus.Downloading downloading
                    ? badge.CopyWithChangedStatus(
                        new TourPersistenceStatus.Online(downloading.DownloadedBytes, downloading.TourSizeInBytes))
                    : badge;
    }
}
