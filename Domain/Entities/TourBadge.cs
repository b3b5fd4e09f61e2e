/*
 * An immutable summary of one tour for listings, holding its persistence status and last update
 * time.
 */
using System;

namespace Domain.Entities
{
    public struct TourBadge
    {
        public readonly int Id;
        public readonly string Title;
        public readonly string Preview;
        public readonly DateTime Updated;
        public readonly TourPersistenceStatus PersistenceStatus;

        public TourBadge(int id, string title, string preview, TourPersistenceStatus persistenceStatus,
            DateTime updated)
        {
            Id = id;
            Title = title;
            Preview = preview;
            // A null status is replaced by an Online status with zero downloaded bytes and zero
            // size.
            PersistenceStatus = persistenceStatus ?? new TourPersistenceStatus.Online();
            Updated = updated;
        }

        /// <summary>
        /// Equality covers id, title, preview and update time but ignores PersistenceStatus, so a
        /// badge whose status changed still equals the original.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (obj.GetType() != typeof(TourBadge)) return false;
            var another = (TourBadge) obj;
            if (another.Id != Id) return false;
            if (another.Title != Title) return false;
            if (another.Preview != Preview) return false;
            if (CompareUpdated(this, another) != 0) return false;
            return true;
        }

        /// <summary>
        /// Compares update times in UTC with one second of tolerance: a 1.5 s lead returns 1, a 1.5
        /// s lag returns -1, and a 0.8 s difference returns 0.
        /// </summary>
        public static int CompareUpdated(TourBadge our, TourBadge their)
        {
            var r = our.Updated.ToUniversalTime() - their.Updated.ToUniversalTime();
            if (r.TotalSeconds > 1d)
                return 1;
            if (r.TotalSeconds < -1d)
                return -1;
            return 0;
        }

        /// <summary>
        /// Builds a new badge because every field is readonly; all other values, including Updated,
        /// are carried over unchanged.
        /// </summary>
        public TourBadge CopyWithChangedStatus(TourPersistenceStatus status) =>
            new TourBadge(Id, Title, Preview, status, Updated);
    }
}
