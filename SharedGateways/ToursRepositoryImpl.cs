/*
 * Exposes tour badges from the injected database and records changes. Reads pass straight through.
 * Writes go to the database and are also pushed to a change stream, which ObserveAnyTourChanged
 * merges with the badges of every emitted full list.
 */
namespace SharedGateways
{
    using System;
    using System.Linq;
    using Domain;
    using Domain.Contracts;
    using Domain.Entities;
    using UniRx;
    using Debug = UnityEngine.Debug;

    public class ToursRepositoryImpl : IToursRepository
    {
        private readonly IImaginaryDatabase database;
        private readonly Subject<TourBadge> changes;

        public ToursRepositoryImpl(IImaginaryDatabase database)
        {
            this.database = database;
            changes =
                new Subject<TourBadge>();
        }

        public IObservable<Either<Exception, TourBadge>> GetTour(int tourId) =>
            database.GetTour(tourId);


        public IObservable<Either<Exception, TourBadge[]>> GetTours(
            int[] tourIds) => database.GetTours(tourIds);

        public IObservable<Either<Exception, TourBadge[]>> GetAllTours() =>
            database.GetAllTours();

        /// <summary>
        /// WhereRight leaves the TourBadge[] side, each array is flattened into single badges, and
        /// local SetTour calls are merged in.
        /// </summary>
        public IObservable<TourBadge> ObserveAnyTourChanged() =>
            GetAllTours().WhereRight().Select(badges =>
                    badges.ToObservable())
                .Merge()
                .Merge(changes);


        public void SetTour(TourBadge badge)
        {
            try
            {
                database.InsertOrReplace(badge);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

            // Emitted even when the database write failed, so observers can see a badge that was
            // not stored.
            changes.OnNext(badge);
        }

        public void SetTours(TourBadge[] badges)
        {
            // Example: badges with ids 3 and 5 log "SetTours(|3|5)".
            Debug.Log("SetTours(" +
                      badges.Aggregate(string.Empty,
                          (s, badge) =>
                              $"{s}|{badge.Id}")
                      + ")");

            foreach (var badge in badges)
            {
                SetTour(badge);
            }
        }
    }
}
