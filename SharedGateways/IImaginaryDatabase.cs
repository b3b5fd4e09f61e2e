using System;
using Domain.Contracts;
using Domain.Entities;

namespace SharedGateways
{
    /// <summary>
    /// Estates, tour badges and raw tour meta, with a stream of later changes for each id.
    /// </summary>
    public interface IImaginaryDatabase
    {
        IObservable<Either<Exception, TourMeta>> GetMeta(int tourId);
        void InsertOrReplace(int tourId, TourMeta meta);
        IObservable<Either<Exception, Estate>> GetEstate(int estateId);
        IObservable<Either<Exception, Estate[]>> GetEstates(int[] estateIds);
        void InsertOrReplace(Estate estate);
        IObservable<Either<Exception, TourBadge>> GetTour(int tourId);
        IObservable<Either<Exception, TourBadge[]>> GetTours(int[] tourIds);
        IObservable<Either<Exception, TourBadge[]>> GetAllTours();
        void InsertOrReplace(TourBadge badge);
    }

    /// <summary>
    /// Saves the id lists of the hierarchy between runs.
    /// </summary>
    public interface IHierarchySaveSystem
    {
        void Write(string key, int[] value);
        void Delete(string key);
        int[] Read(string key);
        PortfolioEstateIdsResponse ReadPortfolioEstateIdsResponse();
        void SavePortfolioEstateIdsResponse(PortfolioEstateIdsResponse response);
        UserEstateIdsResponse ReadUserEstateIdsResponse();
        void SaveUserEstateIdsResponse(UserEstateIdsResponse response);
    }
}
