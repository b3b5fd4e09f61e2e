/*
 * Turns the hierarchy's stream of portfolio estate-id responses into a stream of estates or a
 * problem. Each response becomes an estate lookup in the repository. Switch drops the previous
 * lookup whenever a new response arrives, so only estates for the latest id list are emitted. The
 * pipeline is built once in the constructor, and every Observe call returns that same observable.
 */
using System;
using Domain.Contracts;
using Domain.Entities;
using UniRx;

namespace Domain.UseCases.EstateCases
{
    public class GetPortfolioEstates
    {
        private readonly IObservable<Either<GetPortfolioEstatesProblem, Estate[]>> portfolioEstates;

        public GetPortfolioEstates(IEstateRepository repo, IHierarchyRepository hierarchy)
        {
            portfolioEstates = hierarchy.GetEstateIdsOfPortfolio().Select(response => EstateIdsToEstate(repo, response))
                .Switch();
        }

        public IObservable<Either<GetPortfolioEstatesProblem, Estate[]>> Observe()
        {
            return portfolioEstates;
        }

        private static IObservable<Either<GetPortfolioEstatesProblem, Estate[]>> EstateIdsToEstate(
            IEstateRepository repo,
            PortfolioEstateIdsResponse response)
        {
            switch (response)
            {
                case PortfolioEstateIdsResponse.Synced synced:
                    // A failed lookup becomes NotFound, and the repository's error detail is
                    // dropped.
                    return repo.GetEstates(synced.EstateIds).SelectEither(
                        _ => Either<GetPortfolioEstatesProblem, Estate[]>.From(new GetPortfolioEstatesProblem.NotFound()),
                        Either<GetPortfolioEstatesProblem, Estate[]>.From);

                case PortfolioEstateIdsResponse.Unsynced unsynced:
                    // Estates loaded from cached ids are still delivered, but on the problem side
                    // as SyncProblem. That carries both the sync failure and the cached estates,
                    // so callers can show stale data alongside the problem.
                    return repo.GetEstates(unsynced.CachedEstateIds).SelectEither(
                        _ => Either<GetPortfolioEstatesProblem, Estate[]>.From(new GetPortfolioEstatesProblem.NotFound()),
                        estates =>
                            Either<GetPortfolioEstatesProblem, Estate[]>.From(
                                new GetPortfolioEstatesProblem.SyncProblem(unsynced.Problem, estates)));

                case PortfolioEstateIdsResponse.NeverEverUpdated:
                    return Observable.Return(
                        Either<GetPortfolioEstatesProblem, Estate[]>.From(
                            new GetPortfolioEstatesProblem.NeverEverUpdated()));

                default:
                    // Any other response type emits nothing, and under Switch it only cancels the
                    // previous lookup.
                    return Observable.Never<Either<GetPortfolioEstatesProblem, Estate[]>>();
            }
        }
    }
}
