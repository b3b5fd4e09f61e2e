/*
 * Removes a downloaded tour: sets it back to Online, drops its cache links, deletes each cached
 * file that no other tour still links to along with its database entry, then removes the tour's
 * cache record. ObserveDeleting emits true at the start and false at the end, on errors too;
 * exceptions are logged, not rethrown. When the tour lookup yields no badge, nothing is removed.
 */
using System;
using System.IO;
using Cysharp.Threading.Tasks;
using Domain.Contracts;
using Domain.Contracts.Cache;
using Domain.Entities;
using UnityEngine;
using UniRx;

namespace Domain.UseCases.CachingCases
{
    public class DeleteTour
    {
        private readonly IToursRepository tourRepo;
        private readonly ICacheLinker linker;
        private readonly ICacheDatabase cacheDatabase;
        private readonly Subject<bool> deleting;
        private readonly ITourCacheRecord rec;

        public DeleteTour(IToursRepository tourRepo, ICacheLinker linker, ICacheDatabase cacheDatabase, ITourCacheRecord rec)
        {
            this.tourRepo = tourRepo;
            this.linker = linker;
            this.cacheDatabase = cacheDatabase;
            this.rec = rec;
            deleting = new Subject<bool>();
        }

        public IObservable<bool> ObserveDeleting => deleting;
        
        public async UniTask Execute(int tourId)
        {
            deleting.OnNext(true);
            try
            {
                if ((await tourRepo.GetTour(tourId)
                    .Take(1)
                    .ToUniTask()).TryGetRight(out var badge))
                {
                    // Setting Online first makes a running ActualDownloading for this tour cancel
                    // at its next status check.
                    tourRepo.SetTour(badge.CopyWithChangedStatus(new TourPersistenceStatus.Online()));
                    // Records are read before the links are dropped, since afterwards the linker
                    // would no longer list them for this tour.
                    var records = linker.GetLinkedRecords(tourId);
                    int n = 0;
                    // Links are dropped before the loop, so a count of zero below means no other
                    // tour still uses that record.
                    linker.UnlinkAll(tourId);
                    foreach (var record in records)
                    {
                        if (linker.LinkCount(record.Id) < 1)
                        {
                            // Destination is joined onto the currently configured cache folder,
                            // which may differ from the default.
                            File.Delete(Path.Combine(AppPath.Cache, record.Destination));
                            cacheDatabase.Remove(record.Id);

                            n++;
                            // Yields to the Update loop after every sixth deleted file: n reaches
                            // 6, the yield runs and n restarts at zero.
                            if (n > 5)
                            {
                                await UniTask.Yield(PlayerLoopTiming.Update);
                                n = 0; 
                            }
                        }
                    }

                    // The tour's cache record is removed only after all its files are handled.
                    rec.Remove(tourId);
                }
            }
            catch (System.Exception e)
            {
                Debug.Log($"Какая-то хуйня произошла во время удаления {e}");
            }
            finally
            {
                deleting.OnNext(false);
            }
        }
    }
}
