/*
 * Renders the download manager window from presenter state in three groups: tours downloading now,
 * tours with an update available, and offline tours. Each render reuses pooled rows through
 * CreatePrefabs, fills them from the state, wires their buttons to intents and totals sizes for
 * the group headers. Row button subscriptions sit in their own disposable, which is cleared at the
 * start of every render and on hide. The state subscription lasts from Show to Hide. Update and
 * resume intents carry the configured cubemap face resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Entities;
using TMPro;
using UiKit.Base;
using UiKit.Navigator;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.DownloadManager
{
    public class DownloadManagerView : BaseView
    {
        
        [Inject] private DownloadManagerPresenter presenter;
        [Inject] private ILobbyNavigator lobbyNavigator;

        [SerializeField] private GameObject downloadingNowGroup;
        [SerializeField] private GameObject availableUpdateGroup;
        [SerializeField] private GameObject offlineGroup;
            
        [SerializeField] private DownloadManagerElementUI prefab;
        [SerializeField] private Transform parentDownloadingNow;
        [SerializeField] private Transform parentAvailableForUpdate;
        [SerializeField] private Transform parentOffline;

        [SerializeField] private GameObject managerIsEmpty;
        
        [SerializeField] private TextMeshProUGUI downloadingSize;
        [SerializeField] private TextMeshProUGUI availableForUpdateSize;
        [SerializeField] private TextMeshProUGUI offlineSize;
        /// <summary>
        /// Rows kept for reuse in each group. These lists only grow, and extra rows are deactivated
        /// rather than destroyed.
        /// </summary>
        private readonly List<DownloadManagerElementUI> downloadingNowElementsList =new List<DownloadManagerElementUI>();
        private readonly List<DownloadManagerElementUI> availableForUpdateElementsList =new List<DownloadManagerElementUI>();
        private readonly List<DownloadManagerElementUI> offlineElementsList =new List<DownloadManagerElementUI>();

        /// <summary>
        /// disposablePresenter holds the state subscription, and disposableViewElement holds the
        /// row button subscriptions that each render rebuilds.
        /// </summary>
        private CompositeDisposable disposablePresenter = new CompositeDisposable();
        private CompositeDisposable disposableViewElement = new CompositeDisposable();

        #region BaseView

        public override void Show()
        {
            // ReactiveProperty replays its current value on subscribe, so the window renders as
            // soon as it is shown.
            Subscribe(presenter.State);
        }

        public override void Hide()
        {
            Unsubscribe();
        }

        public override void ClickClose()
        {
            lobbyNavigator.HideWindowOrPanel<DownloadManagerView>();
        }

        #endregion

        #region MVP

        protected void Subscribe(IObservable<DownloadManagerState> obs)
        {
            obs.Subscribe(Render).AddTo(disposablePresenter);
        }

        protected void Unsubscribe()
        {
            disposablePresenter.Clear();
            // Clearing the row subscriptions too stops hidden rows from dispatching intents.
            disposableViewElement.Clear();
        }

        private void Render(DownloadManagerState state)
        {
            // The previous render's button subscriptions go first, so a reused row never holds two
            // handlers for the same button.
            disposableViewElement.Clear();
            // A null state returns here and leaves the groups as last drawn, but with no buttons
            // wired.
            if (state == null) return;

            #region Downloading tours

            if (state.downloadingNowTours.Count == 0)
            {
                downloadingNowGroup.SetActive(false);
            }
            else
            {
                downloadingNowGroup.SetActive(true);
                CreatePrefabs(downloadingNowElementsList, prefab, parentDownloadingNow, state.downloadingNowTours.Count);
                var toursBadge = state.downloadingNowTours.Values.ToArray();
                for (var i = 0; i < toursBadge.Length; i++)
                {
                    // CreatePrefabs deactivates the rows beyond the count but does not reactivate
                    // the rest, so each row in use is switched on here in case an earlier, shorter
                    // render hid it.
                    downloadingNowElementsList[i].gameObject.SetActive(true);
                    // Every row but the last shows a border. Example: 3 tours put borders on rows
                    // 0 and 1 only.
                    downloadingNowElementsList[i].SetActiveBorder(i != toursBadge.Length-1);
                    downloadingNowElementsList[i].SetDownloadingTour(toursBadge[i]);
                    downloadingNowElementsList[i].MainObserve().Subscribe(CancelDownloadAndDeleteTour)
                        .AddTo(disposableViewElement);
                    // The additional button resumes an Online tour and pauses one that is
                    // Downloading, or an Order that already has downloaded bytes. Any other status
                    // gets no additional handler.
                    switch (toursBadge[i].PersistenceStatus)
                    {
                        case TourPersistenceStatus.Online _:{
                            downloadingNowElementsList[i].AdditionalObserve().Subscribe(ResumeTour)
                                .AddTo(disposableViewElement);
                            break;
                        }
                        case TourPersistenceStatus.Downloading _:
                        case TourPersistenceStatus.Order _ when toursBadge[i].PersistenceStatus.DownloadedBytes > 0:{
                            downloadingNowElementsList[i].AdditionalObserve().Subscribe(PauseTour)
                                .AddTo(disposableViewElement);
                            break;
                        }
                    }
                }
                // The header adds MaxBytes for Online, Order and Downloading tours and 0 for any
                // other status, so it shows the full size queued, not the bytes fetched so far.
                // Example: two tours of 300 MB and 900 MB give 1200 MB, shown as "2 (1.17GB)".
                var sumBytes = toursBadge
                        .Select(tour =>
                        {
                            return tour.PersistenceStatus switch
                            {
                                TourPersistenceStatus.Online status => status.MaxBytes,
                                TourPersistenceStatus.Order status => status.MaxBytes,
                                TourPersistenceStatus.Downloading status => status.MaxBytes,
                                _ => 0L
                            };
                        })
                        .Sum();
                downloadingSize.text = $"{toursBadge.Length} ({TourSize.SizeToString(sumBytes)})";
            }

            #endregion

            #region Deprecated tours

            var deprecatedToursBadge = state.GetTourDeprecated();
            if (deprecatedToursBadge.Length == 0)
            {
                availableUpdateGroup.SetActive(false);
            }
            else
            {
                availableUpdateGroup.SetActive(true);
                CreatePrefabs(availableForUpdateElementsList, prefab, parentAvailableForUpdate, deprecatedToursBadge.Length);
                for (var i = 0; i < deprecatedToursBadge.Length; i++)
                {
                    availableForUpdateElementsList[i].gameObject.SetActive(true);
                    availableForUpdateElementsList[i].SetUpdateTour(deprecatedToursBadge[i]);
                    availableForUpdateElementsList[i].SetActiveBorder(i != deprecatedToursBadge.Length-1);
                    // The main button on update rows dispatches an update at the configured
                    // resolution.
                    availableForUpdateElementsList[i].MainObserve().Subscribe(UpdateTour)
                        .AddTo(disposableViewElement);
                }

                // Unlike the downloading group, this total counts DownloadedBytes, the bytes
                // already stored.
                var sumBytes = deprecatedToursBadge
                        .Select(tour => tour.PersistenceStatus.DownloadedBytes)
                        .Sum();
                
                availableForUpdateSize.text = $"{deprecatedToursBadge.Length} ({TourSize.SizeToString(sumBytes)})";
            }

            #endregion

            #region Offline tours

            if (state.offlineTours.Count == 0)
            {
                offlineGroup.SetActive(false);
            }
            else
            {
                offlineGroup.SetActive(true);
                CreatePrefabs(offlineElementsList, prefab, parentOffline, state.offlineTours.Count);
                var toursBadge = state.offlineTours.Values.ToArray();
                for (var i = 0; i < toursBadge.Length; i++)
                {
                    offlineElementsList[i].gameObject.SetActive(true);
                    offlineElementsList[i].SetOfflineTour(toursBadge[i]);
                    offlineElementsList[i].SetActiveBorder(i != toursBadge.Length - 1);
                    // On offline rows, the main button dispatches a delete for that tour.
                    offlineElementsList[i].MainObserve().Subscribe(DeleteTour).AddTo(disposableViewElement);
                }

                var sumBytes = toursBadge
                    .Select(tour => tour.PersistenceStatus.DownloadedBytes)
                    .Sum();
                
                offlineSize.text = $"{toursBadge.Length} ({TourSize.SizeToString(sumBytes)})";
            }

            #endregion

            // The empty placeholder looks only at the downloading and offline groups; the update
            // group plays no part in it.
            managerIsEmpty.SetActive(state.downloadingNowTours.Count == 0 && state.offlineTours.Count == 0);
        }

        #endregion

        #region Intents

        /// <summary>
        /// Each intent handler wraps the tour id from a row's button in the matching intent and
        /// dispatches it to the presenter.
        /// </summary>
        private void CancelDownloadAndDeleteTour(int tourId)
        {
            presenter.Dispatch(new DownloadManagerIntent.CancelAndDelete(tourId));
        }
        
        private void DeleteTour(int tourId)
        {
            presenter.Dispatch(new DownloadManagerIntent.Delete(tourId));
        }
        
        private void UpdateTour(int tourId)
        {
            // Update and resume both pass the configured texture resolution, so the download
            // fetches the quality the settings ask for.
            presenter.Dispatch(new DownloadManagerIntent.Update(tourId, Configuration.Value<int>(Cfg.TargetCubemapFaceResolution)));
        }
        private void PauseTour(int tourId)
        {
            presenter.Dispatch(new DownloadManagerIntent.Pause(tourId));
        }
        
        private void ResumeTour(int tourId)
        {
            presenter.Dispatch(new DownloadManagerIntent.Resume(tourId, Configuration.Value<int>(Cfg.TargetCubemapFaceResolution)));
        }

        /// <summary>
        /// Bulk actions read the current state, return when it has no value, and send one intent
        /// carrying every id in the group.
        /// </summary>
        public void ClickCancelDownloadAndDeleteTourAll()
        {
            if(presenter.State.HasValue == false) return;
            presenter.Dispatch(new DownloadManagerIntent.CancelAndDeleteAll(presenter.State.Value.downloadingNowTours.Keys.ToArray()));
        }

        public void ClickDeleteAll()
        {
            if(presenter.State.HasValue == false) return;
            presenter.Dispatch(new DownloadManagerIntent.DeleteAll(presenter.State.Value.offlineTours.Keys.ToArray()));
        }

        public void ClickUpdateAll()
        {
            if(presenter.State.HasValue == false) return;
            var deprecatedTours = presenter.State.Value.GetTourDeprecated();
            // Update all also returns on a null or empty deprecated list, so it never sends an
            // intent with no ids.
            if(deprecatedTours == null || deprecatedTours.Length == 0) return;
            presenter.Dispatch(new DownloadManagerIntent.UpdateAll(deprecatedTours.Select(tour=>tour.Id).ToArray(), Configuration.Value<int>(Cfg.TargetCubemapFaceResolution)));
        }

        public void ClickReturnToSettings()
        {
            lobbyNavigator.SwitchWindowsDownloadManagerToSettings();
        }
        #endregion
        
    }
}
