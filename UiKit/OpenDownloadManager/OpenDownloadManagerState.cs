/*
 * Immutable state that tracks the ids of tours counted as held by the download manager; the button
 * shows while that set is non-empty. Each ChangeTourStatus call builds a new state from the
 * previous one. A badge whose persistence status counts as "contained" adds its id, any other
 * badge removes it, and an unavailable tour always removes it.
 */
using System.Collections.Generic;
using System.Linq;
using UiKit.Base;
using Domain.Entities;
using Domain.UseCases.TourCases;

namespace UiKit.OpenDownloadManager
{
    public class OpenDownloadManagerState : IState
    {
        readonly IEnumerable<int> downloadingTour;
        
        /// <summary>
        /// A null list arises when no tour has ever been added, and it counts as empty.
        /// </summary>
        public bool ShowDownloadManagerButton => downloadingTour != null && downloadingTour.Any();

        OpenDownloadManagerState(IEnumerable<int> downloadingTour)
        {
            this.downloadingTour = downloadingTour;
        }

        public static OpenDownloadManagerState ChangeTourStatus(
                OpenDownloadManagerState state,
                TourBadge tour)
        {
            // Example: a badge with id 7 and Downloading status on a null state gives the list
            // [7]; a later badge 7 with Crash status removes it, and the button hides.
            if (IsDownloadManagerContainTour(tour))
            {
                return new OpenDownloadManagerState(CreateListAddElement(state?.downloadingTour, tour.Id));
            }

            return new OpenDownloadManagerState(CreateListRemoveElement(state?.downloadingTour, tour.Id));
        }

        public static OpenDownloadManagerState ChangeTourStatus(
                OpenDownloadManagerState state,
                TourIsUnavailableForUser tour)
        {
            return new OpenDownloadManagerState(CreateListRemoveElement(state?.downloadingTour, tour.TourId));
        }

        /// <summary>
        /// Online counts only once some bytes are stored: Online with 0 bytes gives false and with
        /// 500 bytes gives true. A null status and any status not listed in either branch also give
        /// false.
        /// </summary>
        static bool IsDownloadManagerContainTour(TourBadge tour)
        {
            if (tour.PersistenceStatus == null ||
                tour.PersistenceStatus is TourPersistenceStatus.Crash ||
                tour.PersistenceStatus is TourPersistenceStatus.DeleteOrder ||
                tour.PersistenceStatus is TourPersistenceStatus.Deleting ||
                (tour.PersistenceStatus is TourPersistenceStatus.Online &&
                        tour.PersistenceStatus.DownloadedBytes == 0))
            {
                return false;
            }

            if (tour.PersistenceStatus is TourPersistenceStatus.Deprecated ||
                tour.PersistenceStatus is TourPersistenceStatus.Downloading ||
                tour.PersistenceStatus is TourPersistenceStatus.Order ||
                tour.PersistenceStatus is TourPersistenceStatus.Offline ||
                (tour.PersistenceStatus is TourPersistenceStatus.Online &&
                        tour.PersistenceStatus.DownloadedBytes > 0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the same instance when the id is absent or the data is null, and a fresh copy
        /// otherwise, so earlier states are never mutated. List.Remove drops only the first match,
        /// but adds never create duplicates.
        /// </summary>
        static IEnumerable<int> CreateListRemoveElement(IEnumerable<int> data, int id)
        {
            if (data == null || data.Contains(id) == false)
            {
                return data;
            }

            var list = new List<int>(data);
            list.Remove(id);
            return list;
        }

        /// <summary>
        /// Skipping ids already present keeps each id at most once, so one removal is enough to
        /// clear it.
        /// </summary>
        static IEnumerable<int> CreateListAddElement(IEnumerable<int> data, int id)
        {
            if (data == null)
            {
                return new[] { id };
            }

            if (data.Contains(id))
            {
                return data;
            }

            var list = new List<int>(data);
            list.Add(id);
            return list;
        }
    }
}
