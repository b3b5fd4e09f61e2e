/*
 * Declares the stores that the rest of the app reads as observables and writes through plain Set
 * calls: login credentials, the tree of estate and tour ids, tour badges, estates and tour meta. A
 * lookup that can fail carries the failure as the Left side of an Either instead of throwing.
 */
using System;
using Domain.Entities;

namespace Domain.Contracts
{
    /// <summary>
    /// The current login; a Left value means nobody is logged in.
    /// </summary>
    public interface ICredentialsRepository
    {
        IObservable<Either<Exception, Credentials>> Observe();
        Either<Exception, Credentials> Get();
        void Set(Either<Exception, Credentials> credentials);
    }

    /// <summary>
    /// The tree of estate ids (portfolio and user) and the tour ids of each estate.
    /// </summary>
    public interface IHierarchyRepository
    {
        IObservable<UserEstateIdsResponse> GetEstateIdsOfUser();
        void SetEstatesForUser(int[] estateIds);
        /// <summary>
        /// Stores a sync problem instead of ids; its response type, UserEstateIdsResponse.Unsynced,
        /// carries the problem beside any cached ids.
        /// </summary>
        void SetEstatesForUserUnsync(ObserveUserEstatesProblem problem);
        IObservable<PortfolioEstateIdsResponse> GetEstateIdsOfPortfolio();
        void SetEstatesForPortfolio(int[] estateIds);
        void SetEstatesForPortfolioUnsync(ObservePortfolioEstatesProblem problem);
        /// <summary>
        /// Tour ids are keyed by estate id alone, so the same map serves both portfolio and user
        /// estates.
        /// </summary>
        IObservable<int[]> GetTourIdsOfEstate(int estateId);
        void SetTourIdsForEstate(int estateId, int[] tourIds);
        IObservable<bool> IsAvailableForUser(int tourId);
    }

    public interface IToursRepository
    {
        IObservable<Either<Exception, TourBadge>> GetTour(int tourId);
        IObservable<Either<Exception, TourBadge[]>> GetTours(int[] tourIds);
        IObservable<Either<Exception, TourBadge[]>> GetAllTours();
        IObservable<TourBadge> ObserveAnyTourChanged();
        void SetTour(TourBadge badge);
        void SetTours(TourBadge[] badges);
    }

    public interface IEstateRepository
    {
        IObservable<Either<Exception, Estate>> GetEstate(int estateId);
        IObservable<Either<Exception, Estate[]>> GetEstates(int[] estateIds);
        void SetEstate(Estate estate);
        void SetEstates(Estate[] estates);
    }

    public interface ITourMetaRepository
    {
        IObservable<Either<UnableToGetMeta, TourMeta>> GetMetaOfTour(int tourId);
        void SetMetaForTour(int tourId, TourMeta meta);
    }
}
