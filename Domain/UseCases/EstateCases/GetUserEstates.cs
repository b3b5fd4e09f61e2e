/*
 * Maps the hierarchy's stream of user estate-id responses to estates from the repository. Switch
 * moves to each new response's lookup, so only the latest id list is served. Observe then joins
 * that stream with the credentials stream and replaces the result with NoAuth whenever credentials
 * are unavailable.
 */
using System;
using Domain.Contracts;
using Domain.Entities;
using UniRx;

namespace Domain.UseCases.EstateCases
{
    public class GetUserEstates
    {
        private readonly IObservable<Either<GetUserEstatesProblem, Estate[]>> userEstates;
        private readonly ICredentialsRepository credentialsRepository;

        public GetUserEstates(IEstateRepository repo, IHierarchyRepository hierarchy,
            ICredentialsRepository credentialsRepository)
        {
            this.credentialsRepository = credentialsRepository;
            userEstates = hierarchy.GetEstateIdsOfUser().Select(response => EstateIdsToEstates(repo, response)).Switch();
        }

        public IObservable<Either<GetUserEstatesProblem, Estate[]>> Observe()
        {
            // CombineLatest emits nothing until both streams have produced a value, then re-emits
            // on every change of either. Losing credentials therefore turns the current result
            // into NoAuth without a new estate lookup. Each call builds a new combined observable.
            return userEstates.CombineLatest(credentialsRepository.Observe(),
                (userEstates, credential) => CheckUserEstates(userEstates, credential));
        }

        private Either<GetUserEstatesProblem, Estate[]> CheckUserEstates(
            Either<GetUserEstatesProblem, Estate[]> estates,
            Either<Exception, Credentials> credential)
        {
            // Any left credentials value overrides the estate result, even estates already loaded.
            if (credential.TryGetLeft(out _))
                return Either<GetUserEstatesProblem, Estate[]>.From(new GetUserEstatesProblem.NoAuth());
            return estates;
        }

        private static IObservable<Either<GetUserEstatesProblem, Estate[]>> EstateIdsToEstates(
            IEstateRepository repo,
            UserEstateIdsResponse response)
        {
            switch (response)
            {
                case UserEstateIdsResponse.Synced synced:
                    return SyncedToEitherEstates(synced, repo);

                case UserEstateIdsResponse.Unsynced unsynced:
                    return UnsyncedToEitherEstates(unsynced, repo);

                default:
                    // Unknown response types give a silent observable, and Switch still
                    // unsubscribes the previous lookup.
                    return Observable.Never<Either<GetUserEstatesProblem, Estate[]>>();
            }
        }

        private static IObservable<Either<GetUserEstatesProblem, Estate[]>> SyncedToEitherEstates(
            UserEstateIdsResponse.Synced synced, IEstateRepository repo)
        {
            // The repository exception is discarded, so every lookup failure surfaces as NotFound.
            return repo.GetEstates(synced.EstateIds).SelectEither(
                exception =>
                    Either<GetUserEstatesProblem, Estate[]>.From(new GetUserEstatesProblem.NotFound()),
                Either<GetUserEstatesProblem, Estate[]>.From);
        }

        /// <summary>
        /// Missing auth data or a banned user yields NoAuth without touching the cache; other sync
        /// problems come with the cached estates, or none.
        /// </summary>
        private static IObservable<Either<GetUserEstatesProblem, Estate[]>> UnsyncedToEitherEstates(
            UserEstateIdsResponse.Unsynced unsynced, IEstateRepository repo)
        {
            // Unlike the synced path, the cached lookup takes only its first result, so later
            // repository changes are not re-emitted for this response. With no cached ids,
            // SyncProblem carries an empty array instead of null.
            return unsynced.Problem switch
            {
                ObserveUserEstatesProblem.NoAuthData or ObserveUserEstatesProblem.UserBanned => Observable.Return(
                    Either<GetUserEstatesProblem, Estate[]>.From(new GetUserEstatesProblem.NoAuth())),
                _ => unsynced.CachedEstateIds != null
                        ? repo.GetEstates(unsynced.CachedEstateIds).Take(1).SelectEither(
                            exception =>
                                Either<GetUserEstatesProblem, Estate[]>.From(new GetUserEstatesProblem.NotFound()),
                            estates =>
                                Either<GetUserEstatesProblem, Estate[]>.From(
                                    new GetUserEstatesProblem.SyncProblem(unsynced.Problem, estates)))
                        : Observable.Return(
                            Either<GetUserEstatesProblem, Estate[]>.From(
                                new GetUserEstatesProblem.SyncProblem(unsynced.Problem, Array.Empty<Estate>())))
            };
        }
    }
}
