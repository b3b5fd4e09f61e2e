/*
 * Holds the download manager's tours in two dictionaries keyed by tour id: one for tours in
 * progress and one for tours stored offline, including Deprecated ones. The static reducers take
 * the previous state and one change, then move, replace or drop that tour's entry. They wrap the
 * same dictionaries in a new state object. The dictionaries are changed in place, not copied, so
 * the previous state object sees each change too. A null previous state starts from empty
 * dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Entities;
using Domain.UseCases.TourCases;
using UiKit.Base;

namespace UiKit.DownloadManager {
    public class DownloadManagerState : IState
    {
        /// <summary>
        /// The reducers keep each tour id in at most one of these two dictionaries, since moving an
        /// entry always removes it from the other first.
        /// </summary>
        public readonly Dictionary<int, TourBadge> downloadingNowTours;
        public readonly Dictionary<int, TourBadge> offlineTours;

        private DownloadManagerState(Dictionary<int, TourBadge> downloadingNowTours, Dictionary<int, TourBadge> offlineTours)
        {
            this.downloadingNowTours = downloadingNowTours ?? new Dictionary<int, TourBadge>();
            this.offlineTours = offlineTours ?? new Dictionary<int, TourBadge>();
        }

        /// <summary>
        /// Deprecated tours are filed under offlineTours by ReductorTours, so tours needing an
        /// update are looked up there only.
        /// </summary>
        public TourBadge[] GetTourDeprecated() {
            return offlineTours.Values.Where(tour => tour.PersistenceStatus is TourPersistenceStatus.Deprecated).ToArray();
        }

        public static DownloadManagerState ReductorTours(DownloadManagerState state, TourBadge change) {
            var downloadingNowTours =  state?.downloadingNowTours ?? new Dictionary<int, TourBadge>();
            var offlineTours = state?.offlineTours ?? new Dictionary<int, TourBadge>();

            // For example, Online with 0 bytes removes the tour from both lists, while Online with
            // 500 bytes puts it in downloadingNowTours. A status matched by no branch leaves both
            // dictionaries unchanged.
            if (change.PersistenceStatus is TourPersistenceStatus.Crash
                || change.PersistenceStatus is TourPersistenceStatus.DeleteOrder
                || change.PersistenceStatus is TourPersistenceStatus.Deleting
                || change.PersistenceStatus is TourPersistenceStatus.Online && change.PersistenceStatus.DownloadedBytes == 0) {
                downloadingNowTours.Remove(change.Id);
                offlineTours.Remove(change.Id);
            }
            else if (change.PersistenceStatus is TourPersistenceStatus.Offline
                     || change.PersistenceStatus is TourPersistenceStatus.Deprecated) {
                ChangeTour(downloadingNowTours, offlineTours, change);
            }
            else if (change.PersistenceStatus is TourPersistenceStatus.Online && change.PersistenceStatus.DownloadedBytes > 0 
                     || change.PersistenceStatus is TourPersistenceStatus.Order
                     || change.PersistenceStatus is TourPersistenceStatus.Downloading) {
                ChangeTour(offlineTours, downloadingNowTours, change);
            }

            return new DownloadManagerState(downloadingNowTours, offlineTours);
        }

        /// <summary>
        /// Drops the tour from both lists whatever status it last had.
        /// </summary>
        public static DownloadManagerState ReductorUnavailableTours(DownloadManagerState state, TourIsUnavailableForUser change) {
            var downloadingNowTours =  state?.downloadingNowTours ?? new Dictionary<int, TourBadge>();
            var offlineTours = state?.offlineTours ?? new Dictionary<int, TourBadge>();
            
            downloadingNowTours.Remove(change.TourId);
            offlineTours.Remove(change.TourId);
            
            return new DownloadManagerState(downloadingNowTours, offlineTours);
        }

        /// <summary>
        /// Removing from the source and then overwriting or adding lets a repeated change for the
        /// same id replace the entry, where Dictionary.Add alone would throw on a duplicate key.
        /// </summary>
        private static void ChangeTour(Dictionary<int, TourBadge> remove, Dictionary<int, TourBadge> add, TourBadge change) {
            remove.Remove(change.Id);
            if (add.ContainsKey(change.Id)) {
                add[change.Id] = change;
            }
            else {
                add.Add(change.Id, change);
            }
        }
    }
}
