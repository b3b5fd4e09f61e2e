/*
 * Reads and writes tour metadata in the injected database, keyed by tour id.
 */
namespace SharedGateways
{
    using System;
    using Domain;
    using Domain.Contracts;
    using Domain.Entities;

    public class TourMetaRepository : ITourMetaRepository
    {
        private readonly IImaginaryDatabase database;

        public TourMetaRepository(IImaginaryDatabase database)
        {
            this.database = database;
        }

        public IObservable<Either<UnableToGetMeta, TourMeta>> GetMetaOfTour(int tourid)
        {
            // Any failure from the database becomes a default UnableToGetMeta on the left side,
            // dropping the exception; found metadata passes through on the right.
            return database.GetMeta(tourid)
                .SelectEither(exception =>
                    Either<UnableToGetMeta, TourMeta>.From(default(UnableToGetMeta)),
                    Either<UnableToGetMeta, TourMeta>.From);
        }

        public void SetMetaForTour(int tourId, TourMeta meta)
        {
            database.InsertOrReplace(tourId, meta);
        }
    }
}
