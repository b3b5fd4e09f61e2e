/*
 * Puts a tour meta cache and a local database behind observables that carry either an exception or
 * a value, so callers handle failures as values. Single estate and tour lookups first emit the
 * stored value, then each later InsertOrReplace for the same id, through per-type subjects. Batch
 * lookups emit once and fail as a whole if any id is missing. Meta is read asynchronously from the
 * cache, and its exceptions are turned into error values.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using Domain.Contracts.Cache;
using Domain.Entities;
using SharedGateways.Database;
using UniRx;

namespace SharedGateways
{
    public class ImaginaryDatabase : IImaginaryDatabase
    {
        private readonly ITourMetaCache metaCache;
        private readonly Database.Database database;
        private readonly Subject<Estate> estateChange;
        private readonly Subject<TourBadge> tourBadgeChange;

        public ImaginaryDatabase(ITourMetaCache metaCache, Database.Database database)
        {
            this.metaCache = metaCache;
            this.database = database;
            estateChange = new Subject<Estate>();
            tourBadgeChange = new Subject<TourBadge>();
        }
        
        public IObservable<Either<Exception, TourMeta>> GetMeta(int tourId)
        {
            // The Select lambda runs per subscription, so each subscriber starts its own cache
            // read, and Switch flattens it into the result.
            return Observable.Return(Unit.Default)
                .Select(_ => GetTourMeta().ToObservable())
                .Switch();

            async UniTask<Either<Exception, TourMeta>> GetTourMeta()
            {
                try
                {
                    var meta = await metaCache.Get(tourId);
                    // A missing cache entry becomes an error value instead of an exception.
                    if (meta == null)
                        return Either<Exception, TourMeta>.From(new Exception("Meta not found"));

                    return Either<Exception, TourMeta>.From(new TourMeta(meta));
                }
                catch (Exception e)
                {
                    // Catching here keeps cache failures from ending the stream with OnError.
                    return Either<Exception, TourMeta>.From(e);
                }
            }
        }
        
        /// <summary>
        /// Only the cache is written and no change is signalled, so existing GetMeta subscribers do
        /// not see this value.
        /// </summary>
        public void InsertOrReplace(int tourId, TourMeta meta) => 
            metaCache.Put(tourId, meta.Value);

        static Either<Exception, Estate> NullableEstateToEither(Estate? nullableEstate) =>
            !nullableEstate.HasValue
                ? Either<Exception, Estate>.From(new Exception("Estate not found"))
                : Either<Exception, Estate>.From(nullableEstate.Value);

        public IObservable<Either<Exception, Estate>> GetEstate(int estateId)
        {
            // The database read happens when GetEstate is called, not at subscription, so a late
            // subscriber first gets that earlier snapshot.
            var fromMemory = Observable.Return(database.GetEstate(estateId)).Select(NullableEstateToEither);
            
            // The subject is hot: only inserts made after subscribing arrive, filtered to this id.
            var change = estateChange
                .Where(estate => estate.Id == estateId)
                .Select(Either<Exception, Estate>.From);

            // The merged stream never completes, because the change subject is never completed.
            return Observable.Merge(fromMemory, change);
        }

        public void InsertOrReplace(Estate estate)
        {
            // The write comes before the notification, so a subscriber that rereads on
            // notification finds the new row.
            database.InsertOrReplace(estate);
            estateChange.OnNext(estate);
        }

        public IObservable<Either<Exception, Estate[]>> GetEstates(int[] estateIds)
        {
            var nullableEstates =
                estateIds.Select(id => database.GetEstate(id))
                    .ToArray();

            // All or nothing: for ids [1, 2] with 2 missing, the result is one error and not a
            // partial array.
            return nullableEstates.Any(nullableEstate => !nullableEstate.HasValue)
                ? Observable.Return(Either<Exception, Estate[]>.From(new Exception("Estate not found")))
                : Observable.Return(Either<Exception, Estate[]>.From(
                    nullableEstates.Select(estate => estate.Value).ToArray()
                ));
        }

        /// <summary>
        /// A missing badge gives an exception with no message, unlike the estate case.
        /// </summary>
        static Either<Exception, TourBadge> NullableTourBadgeToEither(TourBadge? nullableTourBadge) =>
            !nullableTourBadge.HasValue
                ? Either<Exception, TourBadge>.From(new Exception())
                : Either<Exception, TourBadge>.From(nullableTourBadge.Value);

        public IObservable<Either<Exception, TourBadge>> GetTour(int tourId)
        {
            var fromMemory = Observable.Return(database.GetTour(tourId)).Select(NullableTourBadgeToEither);

            var change = tourBadgeChange
                .Where(badge => badge.Id == tourId)
                .Select(Either<Exception, TourBadge>.From);

            return Observable.Merge(fromMemory, change);
        }

        public IObservable<Either<Exception, TourBadge[]>> GetTours(int[] tourIds)
        {
            var nullableTours =
                tourIds.Select(id => database.GetTour(id))
                    .ToArray();

            return nullableTours.Any(x => !x.HasValue)
                ? Observable.Return(Either<Exception, TourBadge[]>.From(new Exception("Один из запрошенных туров не найден")))
                : Observable.Return(Either<Exception, TourBadge[]>.From(nullableTours.Select(x => x.Value).ToArray()));
        }

        /// <summary>
        /// Only a null array is an error; an empty array is returned as success.
        /// </summary>
        public IObservable<Either<Exception, TourBadge[]>> GetAllTours() =>
            Observable.Return(database.GetAllTours())
                .Select(badges =>
                    badges == null
                        ? Either<Exception,TourBadge[]>.From( new Exception("Почему то не удалось получить все туры"))
                        : Either<Exception, TourBadge[]>.From(badges));

        public void InsertOrReplace(TourBadge badge)
        {
            database.InsertOrReplace(badge);
            tourBadgeChange.OnNext(badge);
        }
    }
}
