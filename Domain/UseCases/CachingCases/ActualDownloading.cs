/*
 * Downloads one tour's files and metadata to local storage and reports whether it finished, should
 * be retried, was cancelled or failed. Execute follows the tour's badge changes and, after every
 * await, checks that the tour is still Downloading; any other status, or the tour becoming
 * unavailable, throws OperationCanceledException and ends the run as Cancel. Along the way it
 * writes Downloading statuses with byte progress to the tour repository, gets a diff between
 * stored files and the server's list, deletes and downloads per that diff, stores the metadata and
 * finally marks the tour Offline.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases.AuthCases;
using Domain.UseCases.TourCases;
using UniRx;
using NetworkException = Domain.Entities.NetworkException;

namespace Domain.UseCases.CachingCases
{
    public class ActualDownloading : IActialDownloading
    {
        private readonly IScheduleSystem scheduleSystem;
        private readonly IToursRepository tourRepo;
        private readonly IServerApi server;
        private readonly ITourMetaRepository metaRepo;
        private readonly ITourPersistenceHandle persistence;
        private readonly GetTourBadgeChanges getTourBadgeChanges;
        private readonly GetCredentials getCredentials;

        public ActualDownloading(
            ITourPersistenceHandle persistence, 
            IServerApi server, 
            ITourMetaRepository metaRepo, 
            IToursRepository tourRepo, 
            GetTourBadgeChanges getTourBadgeChanges,
            GetCredentials getCredentials
        )
        {
            this.persistence = persistence;
            this.server = server;
            this.persistence = persistence;
            this.metaRepo = metaRepo;
            this.tourRepo = tourRepo;
            this.getTourBadgeChanges = getTourBadgeChanges;
            this.getCredentials = getCredentials;
        }

        /// <summary>
        /// Gives null when the repository holds a failure instead of credentials; the server calls
        /// below receive that null as is.
        /// </summary>
        private Credentials? GetAuthData()
        {
            if (getCredentials.Get().TryGetRight(out var credentials))
            {
                return credentials;
            }

            return null;
        }

        /// <summary>
        /// A change refers to the tour when its unavailable side carries the same TourId or its
        /// badge side has the same Id.
        /// </summary>
        private static bool EitherReferencesToTour(
            Either<TourIsUnavailableForUser, TourBadge> x,
            int tourId
        )
        {
            return
                x is LeftEither<TourIsUnavailableForUser, TourBadge> left && left.Value.TourId == tourId ||
                x is RightEither<TourIsUnavailableForUser, TourBadge> right && right.Value.Id == tourId;
        }

        public async UniTask<DownloadingProcessResponse> Execute(int tourId, int resolution)
        {
            // The property keeps the latest change for this tour in Value, so each status check
            // below sees changes made elsewhere during an await; it is disposed in finally.
            var tourChangeProperty = getTourBadgeChanges.Observe()
                .Where(x => EitherReferencesToTour(x, tourId))
                .ToSequentialReadOnlyReactiveProperty();

            try
            {
                Either<TourIsUnavailableForUser, TourBadge> maybeBadge 
                    = await tourChangeProperty.First().ToUniTask();

                // The first check also admits Order, so a queued tour can start; after it is
                // switched to Downloading below, only Downloading passes.
                ThrowIfNotNeedsDownload(tourChangeProperty.Value,
                    status => status is not TourPersistenceStatus.Downloading and
                                      not TourPersistenceStatus.Order
                );

                // The check above has already cancelled when the current value is not a badge.
                maybeBadge.TryGetRight(out var badge);
                if (!(badge.PersistenceStatus is TourPersistenceStatus.Downloading))
                {
                    // The tour is marked Downloading with zero sizes before the first network
                    // call.
                    SetTourDownloadingStatus(
                        badge, 
                        downloadedSizeArg: 0L,
                        totalSizeArg: 0L,
                        resolution
                    );
                }

                var either = await server.GetFilesOfTour(tourId, resolution, GetAuthData());
                // Repeated after every await: if another component changed the status meanwhile,
                // for example DeleteTour setting Online, the run stops here.
                ThrowIfNotNeedsDownload(tourChangeProperty.Value);
                
                // A failed file list rethrows its own exception, so network and HTTP errors end as
                // ErrorRetry and others as ErrorInternal.
                var files = EitherOrThrow(either);

                var totalSize = files.TotalSize;
                SetTourDownloadingStatus(badge, downloadedSizeArg: 0L, totalSize, resolution);

                var diff = await persistence.EvaluateDiff(tourId, files);
                ThrowIfNotNeedsDownload(tourChangeProperty.Value);
                
                // Example: totalSize 100 MB with 30 MB left to download gives 70 MB already
                // present; Math.Max keeps the result at zero when the diff exceeds the total.
                var totalDalayedDownloadSize = diff.Download.Sum(file => file.Size);
                var alreadyDownloadedSize = Math.Max(totalSize - totalDalayedDownloadSize, 0L);

                SetTourDownloadingStatus(
                    badge,
                    alreadyDownloadedSize,
                    totalSize,
                    resolution
                );

                // Stale files are deleted before any new file is downloaded.
                foreach (var delete in diff.Delete)
                {
                    await persistence.DeleteForTour(tourId, delete);
                    ThrowIfNotNeedsDownload(tourChangeProperty.Value);
                }

                foreach (var download in diff.Download)
                {
                    await persistence.DownloadForTour(tourId, download);
                    ThrowIfNotNeedsDownload(tourChangeProperty.Value);
                    // Progress rises by each file's size once that file is stored; with 70 of 100
                    // MB present, a 10 MB file moves it to 80.
                    alreadyDownloadedSize += download.Size;
                
                    SetTourDownloadingStatus(
                        badge, 
                        downloadedSizeArg: alreadyDownloadedSize,
                        totalSize,
                        resolution
                    );
                }

                // A failed metadata request is not rethrown as its own exception; the generic
                // exception thrown below ends the run as ErrorInternal.
                var meta = await server.GetMetaOfTour(tourId, GetAuthData());
                ThrowIfNotNeedsDownload(tourChangeProperty.Value);
                
                if (meta.TryGetRight(out var m))
                {
                    metaRepo.SetMetaForTour(tourId, m);
                }
                else
                {
                    throw new Exception("Не смогли достать мету");
                }

                // Only after files and metadata are stored does the tour become Offline with its
                // total size and resolution.
                tourRepo.SetTour(badge.CopyWithChangedStatus(
                        new TourPersistenceStatus.Offline(
                            tourSizeInBytes: totalSize,
                            resolution
                        )
                    )
                );
                
                return DownloadingProcessResponse.Finish;
            }
            catch (NetworkException)
            {
                return DownloadingProcessResponse.ErrorRetry;
            }
            catch (HttpException)
            {
                return DownloadingProcessResponse.ErrorRetry;
            }
            catch (OperationCanceledException)
            {
                return DownloadingProcessResponse.Cancel;
            }
            catch (Exception)
            {
                return DownloadingProcessResponse.ErrorInternal;
            }
            finally
            {
                tourChangeProperty.Dispose();
            }
        }

        /// <summary>
        /// Cancels when the predicate accepts the badge's status or when the value is the
        /// unavailable side.
        /// </summary>
        internal static void ThrowIfNotNeedsDownload(
            Either<TourIsUnavailableForUser, TourBadge> either, 
            Func<TourPersistenceStatus, bool> predicate
        )
        {
            if (either.TryGetRight(out var badge))
            {
                if (predicate(badge.PersistenceStatus)) throw new OperationCanceledException();
            }
            else throw new OperationCanceledException();
        }

        /// <summary>
        /// Default check: any status other than Downloading cancels.
        /// </summary>
        internal static void ThrowIfNotNeedsDownload(
            Either<TourIsUnavailableForUser, TourBadge> either
        )
        {
            ThrowIfNotNeedsDownload(
                either,
                status =>  status is not TourPersistenceStatus.Downloading
            );
        }

        /// <summary>
        /// Returns the right value or rethrows the left exception; any other Either type throws a
        /// plain Exception.
        /// </summary>
        internal static T EitherOrThrow<T>(Either<Exception, T> either)
        {
            switch (either)
            {
                case LeftEither<Exception, T> left:
                    throw left.Value;
                
                case RightEither<Exception, T> right:
                    return right.Value;
                
                default:
                    throw new Exception();
            }
        }

        /// <summary>
        /// Each call copies the badge read at the start, so every field except the status comes
        /// from that snapshot.
        /// </summary>
        internal void SetTourDownloadingStatus(
            TourBadge tourBadge, 
            long downloadedSizeArg, 
            long totalSizeArg,
            int texturesResolution
        )
        {
            tourRepo.SetTour(
                tourBadge.CopyWithChangedStatus(new TourPersistenceStatus.Downloading(
                    downloadedSizeArg, 
                    totalSizeArg,
                    texturesResolution
                    ))
                );
        }
    }
}
