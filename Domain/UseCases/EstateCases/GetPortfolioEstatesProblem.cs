/*
 * Lists the problem cases for portfolio estate loading: a sync failure that still carries cached
 * estates, estates not found, or portfolio ids that were never loaded.
 */
using Domain.Contracts;
using Domain.Entities;

namespace Domain.UseCases.EstateCases
{
    public class GetPortfolioEstatesProblem
    {
        public class SyncProblem : GetPortfolioEstatesProblem
        {
            public readonly ObservePortfolioEstatesProblem Problem;
            /// <summary>
            /// Estates loaded from the cached ids while the sync problem was in effect.
            /// </summary>
            public readonly Estate[] CachedEstates;

            public SyncProblem(ObservePortfolioEstatesProblem problem, Estate[] cachedEstates)
            {
                Problem = problem;
                CachedEstates = cachedEstates;
            }
        }

        public class NotFound : GetPortfolioEstatesProblem
        {
        }

        public class NeverEverUpdated : GetPortfolioEstatesProblem
        {
        }
    }
}
