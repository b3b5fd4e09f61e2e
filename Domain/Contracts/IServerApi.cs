/*
 * Declares the server contract in two styles: void requests whose results come later as Either
 * values on observable streams, and awaited UniTask calls for a tour's files, its meta and the
 * latest app version. Estate and tour lists come in portfolio and user flavours, and only the user
 * flavour takes Credentials.
 */
using System;
using Cysharp.Threading.Tasks;
using Domain.Entities;

namespace Domain.Contracts
{
    /// <summary>
    /// The tour server. Pull* calls are fire-and-forget; each result arrives on the matching
    /// Observe* stream.
    /// </summary>
    public interface IServerApi
    {
        IObservable<Either<Exception, Credentials>> ObserveLogin { get; }
        IObservable<Either<ObservePortfolioEstatesProblem, Estate[]>> ObservePortfolioEstates { get; }
        IObservable<Either<ObserveUserEstatesProblem, Estate[]>> ObserveUserEstates { get; }
        /// <summary>
        /// Each change names its estate, so one stream can carry the tour pulls of many estates.
        /// </summary>
        IObservable<Either<Exception, EstateToursChange>> ObserveChangeOfToursOfAnyPortfolioEstate { get; }
        IObservable<Either<Exception, EstateToursChange>> ObserveChangeOfToursOfAnyUserEstate { get; }

        void Login(string login, string password, bool remember);
        void PullPortfolioEstates();
        void PullUserEstates(Credentials credentials);
        void PullToursOfPortfolioEstate(int estateId);
        void PullToursOfUserEstate(int estateId, Credentials credentials);

        UniTask<Either<Exception, TourFiles>> GetFilesOfTour(int tourId, int resolution, Credentials? credentials = null);
        UniTask<Either<UnableToGetMeta, TourMeta>> GetMetaOfTour(int tourId, Credentials? credentials);
        UniTask<string> GetLatestAppVersion();
        void ShadowInvoice(ShadowInvoice invoice);
    }
}
