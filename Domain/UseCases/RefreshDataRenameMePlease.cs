/*
 * RefreshDataRenameMePlease links the server's estate and tour streams to the local repositories,
 * all wired up in the constructor. Execute pulls the portfolio and user estate lists. Each
 * successful estate list is stored in the estate repository and the hierarchy, and then tours are
 * requested for every estate. Tour change events rewrite the hierarchy's tour ids and merge each
 * server badge into the stored tour. A change of credentials runs Execute again, so the whole
 * chain restarts for the new account.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using Domain.Contracts;
using Domain.Entities;
using UniRx;
using UnityEngine;

namespace Domain.UseCases {
    public class RefreshDataRenameMePleaseProblems { }

    public class RefreshDataRenameMePlease {
        private readonly IServerApi server;
        private readonly IHierarchyRepository hierarchy;
        private readonly IEstateRepository estateRepo;
        private readonly IToursRepository tourRepo;
        private readonly ICredentialsRepository credentialsRepository;

        public IObservable<RefreshDataRenameMePleaseProblems> Problems => problems;
        public Subject<RefreshDataRenameMePleaseProblems> problems;

        public RefreshDataRenameMePlease(IToursRepository tourRepo, IEstateRepository estateRepo,
            IHierarchyRepository hierarchy, IServerApi server, ICredentialsRepository credentialsRepository) {
            this.tourRepo = tourRepo;
            this.estateRepo = estateRepo;
            this.hierarchy = hierarchy;
            this.server = server;
            this.credentialsRepository = credentialsRepository;

            problems = new Subject<RefreshDataRenameMePleaseProblems>();

            // получили сервер эстейты
            server.ObservePortfolioEstates.Subscribe(eitherEstates => {
                // Estates are stored before the hierarchy is given their ids, and tours are only
                // requested after both are updated; a failure marks the portfolio hierarchy as out
                // of sync instead.
                if (eitherEstates.TryGetRight(out var estates)) {
                    int[] ids = estates.Select(e => e.Id).ToArray();
                    estateRepo.SetEstates(estates);
                    hierarchy.SetEstatesForPortfolio(ids);
                    RefreshPortfolioTours(ids);
                }

                if (eitherEstates.TryGetLeft(out var err)) {
                    hierarchy.SetEstatesForPortfolioUnsync(err);
                }
            });

            // получили пользовательские эстейты
            server.ObserveUserEstates.Subscribe(eitherEstates => {
                // Same flow as the portfolio branch, but the user hierarchy is updated and tour
                // requests need stored credentials.
                if (eitherEstates.TryGetRight(out var estates)) {
                    var ids = estates.Select(e => e.Id).ToArray();
                    Debug.Log($"В иерархию успешно добавлено {ids.Length} эстейтов");
                    estateRepo.SetEstates(estates);
                    hierarchy.SetEstatesForUser(ids);
                    RefreshUserTours(ids);
                }

                if (eitherEstates.TryGetLeft(out var err)) {
                    hierarchy.SetEstatesForUserUnsync(err);
                }
            });

            // изменили туры эстейта в портфолио?
            server.ObserveChangeOfToursOfAnyPortfolioEstate.Subscribe(eitherChange => {
                // The estate's full tour id list is replaced, and then each server badge is merged
                // into the stored tour one by one.
                if (eitherChange.TryGetRight(out var change)) {
                    var ids = change.Tours.Select(b => b.Id).ToArray();
                    // обновили идентификаторы туров эстейта в иерархии
                    hierarchy.SetTourIdsForEstate(change.EstateId, ids);
                    //update Tour объекты туров
                    foreach (var theirTour in change.Tours) {
                        UpdateTourBadge(theirTour);
                    }
                }

                // A failed tour change leaves the hierarchy and tours as they were.
                eitherChange.TryGetLeft(out var _);
            });

            // изменили туры эстейта пользователя?
            server.ObserveChangeOfToursOfAnyUserEstate.Subscribe(eitherChange => {
                if (eitherChange.TryGetRight(out var change)) {
                    var ids = change.Tours.Select(b => b.Id).ToArray();
                    // обновили идентфиикторы туров эстейта в иерархии
                    hierarchy.SetTourIdsForEstate(change.EstateId, ids);
                    //update Tour объекты туров
                    foreach (var theirTour in change.Tours) {
                        UpdateTourBadge(theirTour);
                    }
                }

                eitherChange.TryGetLeft(out var _);
            });

            // изменилась учетная запись
            credentialsRepository.Observe().Subscribe(either => { Execute(); });
        }

        private void UpdateTourBadge(TourBadge theirTour) {
            // Reads the stored tour once through Take(1). A stored tour is saved only if the merge
            // changed something, and a tour that is not stored yet is saved as the server badge
            // unchanged.
            tourRepo.GetTour(theirTour.Id).Take(1).Subscribe(async eitherTour => {
                if (eitherTour.TryGetRight(out var ourTour)) {
                    if (TryUpdateBadge(ourTour, theirTour, out var result)) {
                        tourRepo.SetTour(result);
                        await PullUpdateSizeIfTourIsDeprecated(result);
                    }
                } else {
                    tourRepo.SetTour(theirTour);
                }
            });
        }

        /// <summary>
        /// Runs only for deprecated tours, filling in the total size that TryUpdateBadge left at 0.
        /// </summary>
        private async UniTask PullUpdateSizeIfTourIsDeprecated(TourBadge tour) {
            if (!(tour.PersistenceStatus is TourPersistenceStatus.Deprecated)) {
                return;
            }

            var sizeRes = await server.GetFilesOfTour(tour.Id, 90000);
            if (!sizeRes.TryGetRight(out var files)) {
                return;
            }

            // The tour is read again after the network call, and the write below happens only if
            // it is still Deprecated, so a status that changed meanwhile is not overwritten.
            var res = await tourRepo.GetTour(tour.Id).Take(1).ToUniTask();
            if (!res.TryGetRight(out var savedTour)) {
                return;
            }

            if (!(savedTour.PersistenceStatus is TourPersistenceStatus.Deprecated)) {
                return;
            }

            var status = (savedTour.PersistenceStatus as TourPersistenceStatus.Deprecated);
            // Downloaded bytes and the texture resolution come from the stored status, the total
            // size from the server.
            tourRepo.SetTour(savedTour.CopyWithChangedStatus(new TourPersistenceStatus.Deprecated(
                status.DownloadedBytes, files.TotalSize, status.TexturesResolution)));
        }

        /// <summary>
        /// Returns false when nothing differs. Otherwise the result is the server badge carrying
        /// the local persistence status, except that an offline tour with a differing update
        /// becomes Deprecated with a total size of 0. For example, Offline with 500 downloaded
        /// bytes at resolution 2048 becomes Deprecated(500, 0, 2048).
        /// </summary>
        private static bool TryUpdateBadge(TourBadge our, TourBadge their, out TourBadge result) {
            if (our.Equals(their)) {
                result = default;
                return false;
            }

            if (our.PersistenceStatus is TourPersistenceStatus.Offline offline) {
                if (TourBadge.CompareUpdated(our, their) != 0) {
                    // файлы устарели, надо обновить кеш
                    result = their.CopyWithChangedStatus(new TourPersistenceStatus.Deprecated(
                        offline.DownloadedBytes, 0, offline.TexturesResolution));
                } else {
                    result = their.CopyWithChangedStatus(our.PersistenceStatus);
                }
            } else {
                result = their.CopyWithChangedStatus(our.PersistenceStatus);
            }

            return true;
        }

        /// <summary>
        /// Both pulls only send requests; the results arrive through the subscriptions set up in
        /// the constructor.
        /// </summary>
        public void Execute() {
            RefreshPortfolioEstates();
            RefreshUserEstates();
        }

        // запросить эстейты портфолио
        public void RefreshPortfolioEstates() {
            server.PullPortfolioEstates();
        }

        private void RefreshPortfolioTours(int[] estateIds) {
            foreach (var id in estateIds) {
                server.PullToursOfPortfolioEstate(id);
            }
        }

        public void RefreshUserEstates() {
            Debug.Log("Запрошен PullUserEstates");
            // User estates need stored credentials; without them the request is skipped and only
            // logged.
            if (credentialsRepository.Get() is RightEither<Exception, Credentials> credentials) {
                server.PullUserEstates(credentials.Value);
            } else {
                Debug.Log("Невозможно выполнить PullUserEstates по причине отсутствия токена");
            }
        }

        private void RefreshUserTours(int[] estateIds) {
            Debug.Log("Запрошен PullToursOfUserEstate для набора эстейтов");
            if (credentialsRepository.Get() is RightEither<Exception, Credentials> credentials) {
                Debug.Log("PullToursOfUserEstate(0)");
                // Estate id 0 is requested first, before the ids of the user's estates.
                server.PullToursOfUserEstate(0, credentials.Value);
                foreach (var id in estateIds) {
                    Debug.Log($"PullToursOfUserEstate({id})");
                    server.PullToursOfUserEstate(id, credentials.Value);
                }
            } else {
                Debug.Log("Невозможно выполнить PullToursOfUserEstate по причине отсутствия токена");
            }
        }
    }
}
