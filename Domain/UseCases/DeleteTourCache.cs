/*
 * DeleteTourCache removes a tour's cache. It unlinks every cached file from the tour, deletes only
 * the files no other tour still links to, and then drops the tour's cache record.
 */
using System;
using System.IO;
using Domain.Contracts.Cache;
using Domain.Entities;

namespace Domain.UseCases {
    [Obsolete("Rewrite to DeleteTour")]
    public class DeleteTourCache {
        readonly ICacheLinker linker;
        readonly ICacheDatabase cacheDatabase;
        readonly ITourCacheRecord rec;

        public DeleteTourCache(ICacheLinker linker, ICacheDatabase cacheDatabase, ITourCacheRecord rec) {
            this.linker = linker;
            this.cacheDatabase = cacheDatabase;
            this.rec = rec;
        }

        public void Execute(int tourId) {
            // The linked records are read before UnlinkAll, because after unlinking the tour no
            // longer lists its files; the link counts checked below therefore exclude this tour.
            var records = linker.GetLinkedRecords(tourId);
            linker.UnlinkAll(tourId);
            foreach (var record in records) {
                // A count of 0 means no other tour shares the file, so it can be deleted; shared
                // files stay.
                if (linker.LinkCount(record.Id) < 1) {
                    File.Delete(Path.Combine(AppPath.Cache, record.Destination));
                    cacheDatabase.Remove(record.Id);
                }
            }

            // The tour record is removed last, after all of its file entries have been handled.
            rec.Remove(tourId);
        }
    }
}
