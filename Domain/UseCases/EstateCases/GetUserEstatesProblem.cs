/*
 * Lists the problem cases for user estate loading: a sync failure with whatever cached estates
 * were loaded, a failed estate lookup, or missing authentication.
 */
using Domain.Contracts;
using Domain.Entities;

namespace Domain.UseCases.EstateCases
{
    public abstract class GetUserEstatesProblem
    {
        public class SyncProblem : GetUserEstatesProblem
        {
            public readonly ObserveUserEstatesProblem Problem;
            /// <summary>
            /// GetUserEstates passes an empty array here when there are no cached ids.
            /// </summary>
            public readonly Estate[] CachedEstates;

            public SyncProblem(ObserveUserEstatesProblem problem, Estate[] cachedEstates)
            {
                Problem = problem;
                CachedEstates = cachedEstates;
            }
        }

        public class NotFound : GetUserEstatesProblem
        {
        }

        public class NoAuth : GetUserEstatesProblem
        {
        }
    }
}
