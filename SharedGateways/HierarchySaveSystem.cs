/*
 * Saves the portfolio and user estate-id response states to PlayerPrefs and rebuilds them later,
 * using Write and Read for the JSON arrays. Each save method deletes the keys of the other states,
 * so that when the matching read method probes its keys in a fixed order it finds the state that
 * was last saved. The user state also stores its problem as a name string, which the read side
 * maps back to a problem object. Nothing here calls PlayerPrefs.Save, so data goes to disk only
 * when something else saves.
 */
using System;
using System.Linq;
using Domain.Contracts;
using Newtonsoft.Json;
using UnityEngine;

namespace SharedGateways
{
    /// <summary>
    /// Stores the hierarchy as JSON int arrays in PlayerPrefs. The key that is present shows which
    /// response state was saved.
    /// </summary>
    internal class HierarchySaveSystem : IHierarchySaveSystem
    {
        /// <summary>
        /// Builds a pipe-joined string only for the log lines, with a leading pipe: [3, 7] gives
        /// "|3|7" and an empty array gives an empty string.
        /// </summary>
        private string AsString(int[] array)
        {
            return array.Aggregate(string.Empty, (a, b) => $"{a}|{b}");
        }

        /// <summary>
        /// Replaces any earlier value stored under the key; the log line and the stored JSON show
        /// the same ids in different forms.
        /// </summary>
        public void Write(string key, int[] value)
        {
            Debug.Log($"Write({key},{AsString(value)})");
            PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value));
        }

        public void Delete(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        /// <summary>
        /// The stored string is parsed as a JSON int array, so a value written by Write, such as
        /// "[3,7]", reads back as the same ids.
        /// </summary>
        public int[] Read(string key)
        {
            if (PlayerPrefs.HasKey(key))
            {
                var value = PlayerPrefs.GetString(key);
                Debug.Log($"Read({key}) => {value}");
                return JsonConvert.DeserializeObject<int[]>(value);
            }

            Debug.Log($"Read({key}) => None");
            // A missing key reads as an empty array, never null.
            return Array.Empty<int>();
        }

        /// <summary>
        /// Picks the state from whichever key is found first, in the order synced ids, cached ids,
        /// then none.
        /// </summary>
        public PortfolioEstateIdsResponse ReadPortfolioEstateIdsResponse()
        {
            // Synced is checked before the cache, so a stale cached key cannot hide a later sync.
            if (PlayerPrefs.HasKey("portfolio_estates"))
            {
                var stored = Read("portfolio_estates");
                return new PortfolioEstateIdsResponse.Synced(stored);
            }

            if (PlayerPrefs.HasKey("portfolio_estates_cached"))
            {
                var cache = Read("portfolio_estates_cached");
                return new PortfolioEstateIdsResponse.Unsynced(
                    new ObservePortfolioEstatesProblem.BadConnection()
                    , cache);
            }

            // Nothing is reported as NeverEverUpdated here, even if the "portfolio_estates_never"
            // marker key is absent.
            return new PortfolioEstateIdsResponse.NeverEverUpdated();
        }

        /// <summary>
        /// Each branch leaves only one of the three portfolio keys in place, so the read method
        /// returns the same state type. A response of any other type matches no case and changes
        /// nothing.
        /// </summary>
        public void SavePortfolioEstateIdsResponse(PortfolioEstateIdsResponse response)
        {
            switch (response)
            {
                case PortfolioEstateIdsResponse.Synced synced:
                {
                    Write("portfolio_estates", synced.EstateIds);
                    PlayerPrefs.DeleteKey("portfolio_estates_cached");
                    PlayerPrefs.DeleteKey("portfolio_estates_never");
                    break;
                }
                case PortfolioEstateIdsResponse.Unsynced unsynced:
                {
                    PlayerPrefs.DeleteKey("portfolio_estates");
                    PlayerPrefs.DeleteKey("portfolio_estates_never");
                    // A null cache is stored as an empty array, so reading it back gives an
                    // Unsynced state with an empty array rather than null.
                    if (!(unsynced.CachedEstateIds is null))
                    {
                        Write("portfolio_estates_cached", unsynced.CachedEstateIds);
                    }
                    else
                    {
                        Write("portfolio_estates_cached", Array.Empty<int>());
                    }

                    break;
                }
                case PortfolioEstateIdsResponse.NeverEverUpdated _:
                {
                    PlayerPrefs.DeleteKey("portfolio_estates");
                    PlayerPrefs.DeleteKey("portfolio_estates_cached");
                    // Only the presence of this marker matters, so its value is an empty string.
                    PlayerPrefs.SetString("portfolio_estates_never", string.Empty);
                    break;
                }
            }
        }

        /// <summary>
        /// Synced responses are handled entirely inside their case, while Unsynced responses only
        /// set the two locals and fall through to the shared write after the switch.
        /// </summary>
        public void SaveUserEstateIdsResponse(UserEstateIdsResponse userEstateIdsResponse)
        {
            string storedProblemForm;
            int[] cachedEstateIds;

            switch (userEstateIdsResponse)
            {
                case UserEstateIdsResponse.Synced synced:
                {
                    Write("user_estates", synced.EstateIds);
                    PlayerPrefs.DeleteKey("user_estates_unsynced");
                    PlayerPrefs.DeleteKey("user_estates_unsynced_ids");
                    // Returns early and skips the shared Unsynced write below.
                    return;
                }
                case UserEstateIdsResponse.Unsynced unsynced:
                {
                    // The synced key is removed because the read method checks it first and would
                    // otherwise report Synced.
                    PlayerPrefs.DeleteKey("user_estates");
                    cachedEstateIds = unsynced.CachedEstateIds;
                    // Any problem subtype not listed is stored under the name "Internal", so it
                    // reads back as an Internal problem.
                    storedProblemForm = unsynced.Problem switch
                    {
                        ObserveUserEstatesProblem.BadAuthData _ => "BadAuthData",
                        ObserveUserEstatesProblem.BadConnection _ => "BadConnection",
                        ObserveUserEstatesProblem.Internal _ => "Internal",
                        ObserveUserEstatesProblem.NoAuthData _ => "NoAuthData",
                        ObserveUserEstatesProblem.UserBanned _ => "UserBanned",
                        _ => "Internal",
                    };

                    break;
                }
                default:
                {
                    // Unknown response types are not saved, so the previous stored state stays.
                    return;
                }
            }

            // For example, a BadConnection problem with cached ids [3, 7] stores "BadConnection"
            // here and "[3,7]" under the ids key.
            PlayerPrefs.SetString("user_estates_unsynced", storedProblemForm);
            if (!(cachedEstateIds is null))
            {
                Write("user_estates_unsynced_ids", cachedEstateIds);
            }
            else
            {
                // Removing the ids key keeps cached ids from an older Unsynced save from being
                // read back with this problem.
                PlayerPrefs.DeleteKey("user_estates_unsynced_ids");
            }
        }

        /// <summary>
        /// Checks the synced key first, then the problem key, so a stored Synced state wins over
        /// any Unsynced keys.
        /// </summary>
        public UserEstateIdsResponse ReadUserEstateIdsResponse()
        {
            if (PlayerPrefs.HasKey("user_estates"))
            {
                var stored = Read("user_estates");
                return new UserEstateIdsResponse.Synced(stored);
            }

            // An auth problem is read back without its cached ids, matching the behaviour of
            // SetEstatesForUserUnsync.
            if (PlayerPrefs.HasKey("user_estates_unsynced"))
            {
                // Cached ids stay null when the ids key is absent, unlike Read, which would give
                // an empty array.
                int[] cached = null;
                if (PlayerPrefs.HasKey("user_estates_unsynced_ids"))
                {
                    cached = Read("user_estates_unsynced_ids");
                }

                var problemForm = PlayerPrefs.GetString("user_estates_unsynced");
                switch (problemForm)
                {
                    case "BadAuthData":
                    {
                        // The problem's text is not stored, so it comes back as an empty string.
                        return new UserEstateIdsResponse.Unsynced(
                            new ObserveUserEstatesProblem.BadAuthData(string.Empty)
                        );
                    }
                    case "BadConnection":
                    {
                        return new UserEstateIdsResponse.Unsynced(
                            new ObserveUserEstatesProblem.BadConnection(),
                            cached
                        );
                    }
                    case "Internal":
                    {
                        return new UserEstateIdsResponse.Unsynced(
                            new ObserveUserEstatesProblem.Internal("HierarchySaveSystem.Read<UserEstateIdsResponse>"),
                            cached
                        );
                    }
                    case "NoAuthData":
                    {
                        return new UserEstateIdsResponse.Unsynced(
                            new ObserveUserEstatesProblem.NoAuthData()
                        );
                    }
                    case "UserBanned":
                    {
                        return new UserEstateIdsResponse.Unsynced(
                            new ObserveUserEstatesProblem.UserBanned()
                        );
                    }
                    // A stored name that matches none of the cases reads as an Internal problem
                    // and keeps the cached ids.
                    default:
                    {
                        return new UserEstateIdsResponse.Unsynced(
                            new ObserveUserEstatesProblem.Internal("HierarchySaveSystem.Read<UserEstateIdsResponse>"),
                            cached
                        );
                    }
                }
            }

            // With nothing stored, the state reads as NoAuthData, not as an empty Synced list.
            return new UserEstateIdsResponse.Unsynced(new ObserveUserEstatesProblem.NoAuthData());
        }
    }
}
