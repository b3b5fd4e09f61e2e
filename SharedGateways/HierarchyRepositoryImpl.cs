/*
 * Holds which estates belong to the user and to the portfolio, and which tours belong to each
 * estate, as reactive state backed by an IHierarchySaveSystem. The two id lists are read from
 * storage in the constructor, and each later change is saved back. Tour lists are loaded per
 * estate on first request and cached in a ReactiveDictionary, so readers receive updates from
 * SetTourIdsForEstate. IsAvailableForUser combines all of these: it turns the user and portfolio
 * estate ids into the union of their tour lists and then checks one tour id against it.
 */
using System;
using System.Linq;
using Domain.Contracts;
using UniRx;
using Zenject;

namespace SharedGateways
{
    public class HierarchyRepositoryImpl : IHierarchyRepository
    {
        private readonly ReactiveProperty<UserEstateIdsResponse> estatesForUserChanges;
        private readonly ReactiveProperty<PortfolioEstateIdsResponse> estatesForPortfolioChanges;
        private readonly IHierarchySaveSystem io;
        private readonly ReactiveDictionary<int, int[]> toursOfEstateChanges;

        /// <summary>
        /// This property is built lazily on the first IsAvailableForUser call, and later calls
        /// share it instead of building a new chain each time.
        /// </summary>
        private IReadOnlyReactiveProperty<System.Collections.Generic.IList<int[]>> toursAvailableForUserProperty;

        public HierarchyRepositoryImpl() : this(new HierarchySaveSystem())
        {
        }

        public HierarchyRepositoryImpl(IHierarchySaveSystem hierarchySaveSystem)
        {
            io = hierarchySaveSystem;

            var userResponse = io.ReadUserEstateIdsResponse();
            estatesForUserChanges = new ReactiveProperty<UserEstateIdsResponse>(userResponse);
            // A ReactiveProperty replays its current value on subscribe. Skip(1) drops that
            // initial value so the response just read from storage is not written straight back,
            // and only later assignments are saved.
            estatesForUserChanges
                .Skip(1)
                .Subscribe(response => { io.SaveUserEstateIdsResponse(response); });

            var portfolioResponse = io.ReadPortfolioEstateIdsResponse();
            estatesForPortfolioChanges = new ReactiveProperty<PortfolioEstateIdsResponse>(portfolioResponse);
            estatesForPortfolioChanges
                .Skip(1)
                .Subscribe(response => { io.SavePortfolioEstateIdsResponse(response); });

            toursOfEstateChanges = new ReactiveDictionary<int, int[]>();
        }

        private static string AsString(int[] array)
        {
            return array.Aggregate(string.Empty, (a, b) => $"{a}|{b}");
        }

        public IObservable<UserEstateIdsResponse> GetEstateIdsOfUser()
        {
            return estatesForUserChanges;
        }

        public void SetEstatesForUser(int[] estateIds)
        {
            estatesForUserChanges.Value = new UserEstateIdsResponse.Synced(estateIds);
        }

        /// <summary>
        /// Auth problems (bad, banned or missing auth data) replace the state with an Unsynced
        /// value that carries no cached ids. Any other problem keeps the last known ids as a cache.
        /// </summary>
        public void SetEstatesForUserUnsync(ObserveUserEstatesProblem problem)
        {
            switch (problem)
            {
                case ObserveUserEstatesProblem.BadAuthData _:
                {
                    estatesForUserChanges.Value = new UserEstateIdsResponse.Unsynced(problem);
                    break;
                }
                case ObserveUserEstatesProblem.UserBanned _:
                {
                    estatesForUserChanges.Value = new UserEstateIdsResponse.Unsynced(problem);
                    break;
                }
                case ObserveUserEstatesProblem.NoAuthData _:
                {
                    estatesForUserChanges.Value = new UserEstateIdsResponse.Unsynced(problem);
                    break;
                }
                default:
                {
                    // The ids are taken from either a Synced or an Unsynced value. If the current
                    // value is neither, the problem is not recorded and the state stays as it is.
                    switch (estatesForUserChanges.Value)
                    {
                        case UserEstateIdsResponse.Synced synced:
                        {
                            estatesForUserChanges.Value =
                                new UserEstateIdsResponse.Unsynced(problem, synced.EstateIds);
                            break;
                        }
                        case UserEstateIdsResponse.Unsynced unsynced:
                        {
                            estatesForUserChanges.Value =
                                new UserEstateIdsResponse.Unsynced(problem, unsynced.CachedEstateIds);
                            break;
                        }
                    }

                    break;
                }
            }
        }

        public IObservable<PortfolioEstateIdsResponse> GetEstateIdsOfPortfolio()
        {
            // Every emission reaches subscribers three seconds late, including the current value
            // replayed on subscribe. This also holds back the first IsAvailableForUser result by
            // at least that long.
            return estatesForPortfolioChanges
                .Delay(TimeSpan.FromSeconds(3));
        }

        public void SetEstatesForPortfolio(int[] estateIds)
        {
            estatesForPortfolioChanges.Value = new PortfolioEstateIdsResponse.Synced(estateIds);
        }

        public void SetEstatesForPortfolioUnsync(ObservePortfolioEstatesProblem problem)
        {
            // If the current value is neither Synced nor Unsynced, for example NeverEverUpdated,
            // neither branch matches and the state stays unchanged.
            if (estatesForPortfolioChanges.Value is PortfolioEstateIdsResponse.Synced synced)
            {
                estatesForPortfolioChanges.Value =
                    new PortfolioEstateIdsResponse.Unsynced(problem, synced.EstateIds);
            }

            if (estatesForPortfolioChanges.Value is PortfolioEstateIdsResponse.Unsynced unsynced)
            {
                estatesForPortfolioChanges.Value =
                    new PortfolioEstateIdsResponse.Unsynced(problem, unsynced.CachedEstateIds);
            }
        }

        /// <summary>
        /// This stream emits only changes made after subscription for one key. An add or replace
        /// yields the new array, and a removal yields an empty array, so readers treat a removed
        /// estate as having no tours.
        /// </summary>
        private static IObservable<int[]> ObserveAnyChange(ReactiveDictionary<int, int[]> prop, int key)
        {
            var add = prop.ObserveAdd()
                .Where(add => add.Key == key)
                .Select(add => add.Value);
            var remove = prop.ObserveRemove()
                .Where(rm => rm.Key == key)
                .Select(rm => Array.Empty<int>());
            var replace = prop.ObserveReplace()
                .Where(repl => repl.Key == key)
                .Select(repl => repl.NewValue);
            return add.Merge(remove, replace);
        }

        public IObservable<int[]> GetTourIdsOfEstate(int estateId)
        {
            // A cached estate returns its current array followed by later changes. The read from
            // io happens only the first time an estate is asked for.
            if (toursOfEstateChanges.ContainsKey(estateId))
            {
                return Observable.Return(toursOfEstateChanges[estateId]).Merge(
                    ObserveAnyChange(toursOfEstateChanges, estateId)
                );
            }

            // The key string must match the one in SetTourIdsForEstate, "tourOfEstate" plus the
            // id, so estate 12 uses "tourOfEstate12".
            var stored = io.Read($"tourOfEstate{estateId}");
            toursOfEstateChanges.Add(estateId, stored);
            return Observable.Return(stored).Merge(ObserveAnyChange(toursOfEstateChanges, estateId));
        }

        public void SetTourIdsForEstate(int estateId, int[] tourIds)
        {
            // Indexer assignment on an existing key fires ObserveReplace for open
            // GetTourIdsOfEstate streams. Add is used only when the estate was never requested, so
            // it has no such stream yet.
            if (toursOfEstateChanges.ContainsKey(estateId))
            {
                toursOfEstateChanges[estateId] = tourIds;
            }
            else
            {
                toursOfEstateChanges.Add(estateId, tourIds);
            }

            // Storage is written on every call, including for an estate that is already cached.
            io.Write($"tourOfEstate{estateId}", tourIds);
        }

        private static string IntArrayToString(System.Collections.Generic.IEnumerable<int> array)
        {
            return array.Aggregate(string.Empty, (s, i) => $"{s}|{i}");
        }

        public IObservable<bool> IsAvailableForUser(int tourId)
        {
            if (toursAvailableForUserProperty is null)
            {
                // The two id sources are combined, and the union removes duplicates. Estate id 0
                // is always added, so tours stored under estate 0 count as available for any user.
                // For example, portfolio [5] and user [5, 7] give [5, 7, 0], and then three tour
                // streams are combined into one list of arrays.
                toursAvailableForUserProperty = Observable.CombineLatest(
                        GetEstateIdsOfPortfolio().Select(UnpackIds),
                        GetEstateIdsOfUser().Select(UnpackIds)
                    ).Select(list => list[0].Union(list[1]))
                    .Select(list => list.Concat(new[] {0}))
                    .Select(ids => ids.Select(GetTourIdsOfEstate).CombineLatest())
                    .Switch()
                    .ToReactiveProperty();
            }

            // The check asks whether any estate's tour array contains tourId. DistinctUntilChanged
            // passes on only changes between true and false.
            return toursAvailableForUserProperty
                .Select(bunchOftourIds => bunchOftourIds.Any(tourIds => tourIds.Any(x => x == tourId)))
                .DistinctUntilChanged();
        }

        private static int[] UnpackIds(UserEstateIdsResponse response)
        {
            switch (response)
            {
                case UserEstateIdsResponse.Synced synced:
                {
                    return synced.EstateIds;
                }
                case UserEstateIdsResponse.Unsynced unsynced:
                {
                    // An Unsynced value without a cache counts as no estates, so it does not break
                    // the union. Any other response type throws.
                    return unsynced.CachedEstateIds ?? Array.Empty<int>();
                }
                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        private static int[] UnpackIds(PortfolioEstateIdsResponse response)
        {
            switch (response)
            {
                case PortfolioEstateIdsResponse.Synced synced:
                {
                    return synced.EstateIds;
                }
                case PortfolioEstateIdsResponse.Unsynced unsynced:
                {
                    return unsynced.CachedEstateIds ?? Array.Empty<int>();
                }
                // A portfolio that has never been loaded counts as having no estates. This lets
                // availability be computed before the first sync.
                case PortfolioEstateIdsResponse.NeverEverUpdated _:
                {
                    return Array.Empty<int>();
                }
                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
