/*
 * Defines the result and failure shapes that the server and the repositories pass around. Each
 * abstract base lists its cases as nested subclasses, so callers tell the cases apart by type
 * tests such as is or switch patterns rather than by a flag. Id responses come as a synced case
 * with fresh ids, or as unsynced cases that keep the problem beside whatever ids were held before.
 */
using System;
using Domain.Entities;

namespace Domain.Contracts
{
    /// <summary>
    /// The user's estate ids: synced from the server, or the problem that kept them from syncing
    /// with the ids known before.
    /// </summary>
    public abstract class UserEstateIdsResponse
    {
        public class Synced : UserEstateIdsResponse
        {
            public readonly int[] EstateIds;

            public Synced(int[] estateIds)
            {
                EstateIds = estateIds;
            }
        }

        public class Unsynced : UserEstateIdsResponse
        {
            public readonly ObserveUserEstatesProblem Problem;
            public readonly int[] CachedEstateIds;

            /// <summary>
            /// cachedEstateIds defaults to null, so a user response can carry a problem with no
            /// earlier ids at all; readers must check CachedEstateIds for null before using it.
            /// </summary>
            public Unsynced(ObserveUserEstatesProblem problem, int[] cachedEstateIds = null)
            {
                Problem = problem;
                CachedEstateIds = cachedEstateIds;
            }
        }
    }

    /// <summary>
    /// Portfolio ids have a third case, NeverEverUpdated, which has neither fresh nor cached ids.
    /// </summary>
    public abstract class PortfolioEstateIdsResponse
    {
        public class Synced : PortfolioEstateIdsResponse
        {
            public readonly int[] EstateIds;

            public Synced(int[] estateIds)
            {
                EstateIds = estateIds;
            }
        }

        public class Unsynced : PortfolioEstateIdsResponse
        {
            public readonly ObservePortfolioEstatesProblem Problem;
            public readonly int[] CachedEstateIds;

            /// <summary>
            /// Unlike the user case, the cached ids must be passed here, though null is still
            /// accepted and stored.
            /// </summary>
            public Unsynced(ObservePortfolioEstatesProblem problem, int[] cachedEstateIds)
            {
                Problem = problem;
                CachedEstateIds = cachedEstateIds;
            }
        }

        /// <summary>
        /// The portfolio was never fetched.
        /// </summary>
        public class NeverEverUpdated : PortfolioEstateIdsResponse
        {
        }
    }

    /// <summary>
    /// The user's sync can fail on missing or rejected credentials, on a ban, on the network or
    /// internally; only BadAuthData and Internal carry a message.
    /// </summary>
    public abstract class ObserveUserEstatesProblem
    {
        public class NoAuthData : ObserveUserEstatesProblem
        {
        }

        public class BadAuthData : ObserveUserEstatesProblem
        {
            public readonly string Message;

            public BadAuthData(string message)
            {
                Message = message;
            }
        }

        public class UserBanned : ObserveUserEstatesProblem
        {
        }

        public class BadConnection : ObserveUserEstatesProblem
        {
        }

        public class Internal : ObserveUserEstatesProblem
        {
            public readonly string Message;

            public Internal(string message)
            {
                Message = message;
            }
        }
    }

    /// <summary>
    /// The portfolio can fail only on the network or internally and has no credential cases, which
    /// matches PullPortfolioEstates taking no credentials.
    /// </summary>
    public abstract class ObservePortfolioEstatesProblem
    {
        public class BadConnection : ObservePortfolioEstatesProblem
        {
        }

        public class Internal : ObservePortfolioEstatesProblem
        {
            public readonly string Message;

            public Internal(string message)
            {
                Message = message;
            }
        }
    }

    /// <summary>
    /// The tours the server lists for one estate.
    /// </summary>
    public class EstateToursChange
    {
        public readonly int EstateId;
        public readonly TourBadge[] Tours;

        public EstateToursChange(int estateId, TourBadge[] tours)
        {
            EstateId = estateId;
            Tours = tours;
        }
    }

    /// <summary>
    /// Why a tour's meta could not be had; the default value is an Unknown failure.
    /// </summary>
    public struct UnableToGetMeta
    {
        public enum Type
        {
            Unknown,
            NoInternet
        }

        public readonly Type ErrorType;

        public UnableToGetMeta(Type errorType)
        {
            ErrorType = errorType;
        }
    }

    /// <summary>
    /// Nobody is logged in.
    /// </summary>
    public class NoCredentials : Exception
    {
        public NoCredentials() : base("No credentials")
        {
        }
    }
}
