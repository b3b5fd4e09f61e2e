/*
 * Creates download orders for tours and passes them through a schedule system, then reacts to the
 * result of each download run. Execute and RestoreDownloadingTours each read the repository once
 * and hand tours to Schedule. Schedule waits for the schedule system's signal, runs
 * ActualDownloading with the same tour id and resolution, and reports back with Ok or Retry. On an
 * internal error it also records a Crash status and starts DeleteTour for that tour. Every known
 * response calls exactly one of Ok or Retry.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using Domain.Contracts;
using Domain.Entities;
using UniRx;

namespace Domain.UseCases.CachingCases
{
    /// <summary>
    /// Turns a tour into a download order and hands it to the schedule system, which decides when
    /// the actual download runs.
    /// </summary>
    public class DownloadTour
    {
        private readonly IScheduleSystem scheduleSystem;
        private readonly IToursRepository tourRepo;
        /// <summary>
        /// Used only to clear the cache of a tour whose run ended in ErrorInternal.
        /// </summary>
        private readonly DeleteTour deleteTour;
        private readonly IActialDownloading actualDownloading;
        
        public DownloadTour(
            IScheduleSystem scheduleSystem,
            IToursRepository tourRepo,
            IActialDownloading actualDownloading,
            DeleteTour deleteTour
            )
        {
            this.scheduleSystem = scheduleSystem;
            this.tourRepo = tourRepo;
            this.actualDownloading = actualDownloading;
            this.deleteTour = deleteTour;
        }

        public void Execute(int tourId, int resolution)
        {
            // Only one repository value is read, and an unavailable tour (a Left value) is
            // dropped. A badge is saved and scheduled only if its status is Order after
            // conversion, so a tour already in Downloading status, for example, is neither saved
            // nor scheduled here.
            tourRepo.GetTour(tourId)
                .Take(1)
                .WhereRight()
                .Select(badge => CreateOrderFromOnlineOrDeprecatedTour(badge, resolution))
                .Where(badge => badge.PersistenceStatus is TourPersistenceStatus.Order)
                .Subscribe(badge =>
                {
                    // The badge is stored in Order status before scheduling, so
                    // RestoreDownloadingTours can find and re-queue it later.
                    tourRepo.SetTour(badge);
                    Schedule(badge, resolution);
                });
        }

        /// <summary>
        /// Re-queues tours left in Downloading or Order status, using the resolution stored in each
        /// status.
        /// </summary>
        public void RestoreDownloadingTours()
        {
            tourRepo.GetAllTours()
                .Take(1)
                .WhereRight()
                .Subscribe(tours =>
                {
                    // OrderBy is ascending and stable, and the comparer ranks Downloading above
                    // everything else. Tours in Order status are therefore scheduled first, in
                    // repository order, followed by tours in Downloading status.
                    var downloadTourStatuses = tours
                        .Where(tour => tour.PersistenceStatus is TourPersistenceStatus.Downloading ||
                                       tour.PersistenceStatus is TourPersistenceStatus.Order)
                        .OrderBy(
                            tour => tour.PersistenceStatus,
                            new TourPersistenceStatusComparer()
                        );

                    foreach (var tour in downloadTourStatuses)
                    {
                        switch (tour.PersistenceStatus)
                        {
                            case TourPersistenceStatus.Downloading downloading:
                                Schedule(tour, downloading.TexturesResolution);
                                break;
                            case TourPersistenceStatus.Order order:
                                Schedule(tour, order.TexturesResolution);
                                break;
                        }
                    }
                });
        }

        /// <summary>
        /// Online and Deprecated badges become Order with the requested resolution, and the
        /// previous status is passed to the Order constructor. Any other status is returned
        /// unchanged, which leads Execute to schedule only badges already in Order status.
        /// </summary>
        private static TourBadge CreateOrderFromOnlineOrDeprecatedTour(TourBadge badge, int texturesResolution)
        {
            switch (badge.PersistenceStatus)
            {
                case TourPersistenceStatus.Online online:
                    return badge.CopyWithChangedStatus(
                        new TourPersistenceStatus.Order(online, texturesResolution)
                    );
                case TourPersistenceStatus.Deprecated deprecated:
                    return badge.CopyWithChangedStatus(
                        new TourPersistenceStatus.Order(deprecated, texturesResolution)
                    );
                default:
                    return badge;
            }
        }
        
        private void Schedule(TourBadge tour, int resolution)
        {
            // Each signal from the schedule system starts a new ActualDownloading run, and the
            // emitted tuple itself is ignored. Because of Switch, once a newer signal arrives, the
            // result of an earlier unfinished run is no longer delivered.
            scheduleSystem.Schedule(tour, resolution)
                .Select(tuple => actualDownloading.Execute(tour.Id, resolution).ToObservable())
                .Switch()
                .Subscribe(response =>
                {
                    switch (response)
                    {
                        // Finish and Cancel both release the schedule slot with no further change
                        // to the badge.
                        case DownloadingProcessResponse.Finish:
                        case DownloadingProcessResponse.Cancel:
                            scheduleSystem.Ok();
                            break;
                        
                        // The Crash byte count comes from the badge captured when Schedule was
                        // called, not from the latest progress that ActualDownloading wrote to the
                        // repository.
                        case DownloadingProcessResponse.ErrorInternal:
                            // An internal error marks the tour Crash while keeping its downloaded
                            // byte count, then clears its cache; the delete is not awaited.
                            tourRepo.SetTour(tour
                                .CopyWithChangedStatus(new TourPersistenceStatus.Crash(
                                    "TODO Reason", 
                                    tour.PersistenceStatus.DownloadedBytes
                                )));
                            deleteTour.Execute(tour.Id);
                            scheduleSystem.Ok();
                            break;
                        
                        case DownloadingProcessResponse.ErrorRetry:
                            // A retry keeps the slot and re-queues the same tour and resolution.
                            scheduleSystem.Retry(tour, resolution);
                            break;
                        
                        default:
                            // An unknown response throws inside the subscriber before either Ok or
                            // Retry is called.
                            throw new ArgumentOutOfRangeException(nameof(response), response, null);
                    }
                });
        }

        /// <summary>
        /// Only the Downloading case is ordered, as greater; every other pair compares as equal.
        /// </summary>
        private class TourPersistenceStatusComparer : System.Collections.Generic.IComparer<TourPersistenceStatus>
        {
            public int Compare(TourPersistenceStatus x, TourPersistenceStatus y)
            {
                if (x is TourPersistenceStatus.Downloading)
                    return y is TourPersistenceStatus.Downloading ? 0 : 1;

                return y is TourPersistenceStatus.Downloading ? -1 : 0;
            }
        }
    }
}
