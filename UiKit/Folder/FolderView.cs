/*
 * Lobby panel that lists estates and tours as badges. Show subscribes to presenter state and badge
 * clicks, then requests both portfolio and user estates; Render chooses loading, auth, problem
 * text or data. ShowData builds badge payloads with preview images asynchronously. A refresh
 * counter lets a newer call abandon an older one, and rebuilding is skipped when the arrays equal
 * the last ones shown. Badge clicks become folder intents, except tour launches, which go straight
 * to the navigator.
 */
using Cysharp.Threading.Tasks;
using Domain.Entities;
using System;
using System.Linq;
using SharedGateways.PreviewImage;
using TMPro;
using UiKit.Auth;
using UiKit.AnimationView;
using UiKit.BadgesComponents;
using UiKit.Navigator;
using UiKit.Toast;
using UniRx;
using UnityEngine;
using Zenject;
using UnityEngine.UI;

namespace UiKit.Folder
{
    public class FolderView : Base.BaseView, IPreviewUser
    {
        [Inject] private FolderPresenter folderPresenter;
        [Inject] private ToastPresenter toastPresenter;
        [Inject] private ILobbyNavigator lobbyNavigator;
        [Inject] private GetPreviewImageUseCase getPreviewImageUseCase;
        [SerializeField] private GameObject loading;
        [SerializeField] private TextMeshProUGUI estateProblem;
        [SerializeField] private HasCanvasGroup info;

        [SerializeField] private GameObject backButton;
        [SerializeField] private TextMeshProUGUI backTitleText;

        [SerializeField] private GeneralBadgesController badgesController;
        [SerializeField] private BadgesCreator estateBadgeCreator;
        [SerializeField] private BadgesCreator tourBadgeCreator;

        /// <summary>
        /// Payloads from the last completed build; Refresh joins them with estates first.
        /// </summary>
        private EstateBadgeBindPayload[] payloadEstates;
        /// <summary>
        /// Arrays last rendered in full, compared element by element to decide whether a new state
        /// needs a rebuild.
        /// </summary>
        private Estate[] lastEstates;
        private TourBadgeBindPayload[] payloadTours;
        private TourBadge[] lastTourBagde;
        /// <summary>
        /// Incremented by each ShowData call; a run that finds a larger value after an await has
        /// been superseded and stops.
        /// </summary>
        private int indexRefreshData;

        private CompositeDisposable disposable = new CompositeDisposable();
        private AnimationViewController animationViewController = new AnimationViewController(0.3f);

        public override void ClickClose()
        {
        }

        public override void Hide()
        {
            disposable.Clear();
            animationViewController.CreateAnimationView(info, false, false);
        }

        public override void Show()
        {
            folderPresenter.State.Subscribe(Render).AddTo(disposable);
            badgesController.ClickAsObservable().Subscribe(BadgeClick).AddTo(disposable);
            folderPresenter.Dispatch(new FolderIntent.RefreshPortfolioEstates());
            folderPresenter.Dispatch(new FolderIntent.RefreshUserEstates());
        }

        private void Render(FolderState state)
        {

            // The toast is sent for every state that carries text, even when a branch below
            // returns early.
            if (state != null && !string.IsNullOrEmpty(state.Toast))
            {
                var toast = Toast.Toast.ErrorToast(state.Toast, Toast.Toast.Short);
                toastPresenter.Dispatch(new ToastIntent.ShowToast(toast));
            }

            if (state != null)
            {

                if (string.IsNullOrEmpty(state.BackTitle))
                {
                    backButton.SetActive(false);
                }
                else
                {
                    backButton.SetActive(true);
                    backTitleText.text = state.BackTitle;
                }
            }

            // A null state is treated as loading.
            if (state == null || state.IsLoading)
            {
                ShowLoading();
                return;
            }

            if (state.Auth)
            {
                ShowAuth();
                return;
            }

            // With no estates and no tours, the estate problem is shown if it is non-empty and
            // either the back title or the tour problem is empty; otherwise the tour problem is
            // shown, even if it is empty. For example, BackTitle "A", ProblemTour "" and
            // ProblemEstate "x" show "x"; BackTitle "A" with ProblemTour "y" shows "y".
            if (state.Estates == null || state.Estates.Length == 0)
            {
                if (state.Tours == null || state.Tours.Length == 0)
                {
                    if (string.IsNullOrEmpty(state.BackTitle) ||
                        string.IsNullOrEmpty(state.ProblemTour))
                    {
                        if (!string.IsNullOrEmpty(state.ProblemEstate))
                        {
                            ShowProblem(state.ProblemEstate);
                            return;
                        }
                    }
                    ShowProblem(state.ProblemTour);
                    return;
                }
            }

            // Reached when either array is non-empty; ShowData is not awaited, so Render returns
            // before the badges are built.
            ShowData(state.Estates, state.Tours);
        }

        private async UniTask ShowData(Estate[] estates,
            TourBadge[] tours)
        {
            loading.SetActive(false);
            estateProblem.text = "";
            indexRefreshData += 1;
            var nowRefresh = indexRefreshData;

            // When both arrays equal the previous ones, only tour statuses are updated. Tours sit
            // after the estate slots, which stay null; for example, 2 estates and 3 tours give a
            // length-5 array with tours at indices 2 to 4.
            if (IsSameEstate(estates) && IsSameTourBagde(tours))
            {
                if (tours != null)
                {
                    if (tours.Length != 0)
                    {
                        var len = estates == null ? 0 : estates.Length;
                        var updateTour = new TourBadge?[len + tours.Length];
                        for (var i = 0; i < tours.Length; i++)
                            updateTour[len + i] = tours[i];
                        badgesController.RefreshOnlyTourStatus(updateTour);
                    }
                }
                await
                    animationViewController.CreateAnimationView(info, false, true);
                return;
            }

            // Fades the panel out before rebuilding; a newer call may start during this await and
            // make this one stale.
            await animationViewController.CreateAnimationView(info, true, false);

            if (nowRefresh < indexRefreshData)
            {
                return;
            }

            // Preview paths are resolved relative to the app domain read from configuration.
            var baseUri = new Uri(Configuration.Value<string>(Cfg.AppDomain), UriKind.Absolute);

            if (estates == null || estates.Length == 0)
            {
                payloadEstates = Array.Empty<EstateBadgeBindPayload>();
            }
            else
            {
                // All preview loads start together and are awaited as a group. The local shadows
                // the field, so the field changes only after every load finishes.
                var payloadEstates = await estates.Select(async estate =>
                {
                    var badgeCreator = estateBadgeCreator;
                    var title = estate.Title;
                    // An empty preview path gives a null image and makes no request.
                    var img = String.IsNullOrEmpty(estate.Preview)
                        ? null
                        : await getPreviewImageUseCase.GetPreview(this, new Uri(baseUri, estate.Preview), true);
                    return new
                        EstateBadgeBindPayload(badgeCreator, title, img, estate);
                }).ToArray();

                this.payloadEstates = payloadEstates;
            }

            // Checked again because the preview loads above may have taken long enough for a newer
            // state to arrive.
            if (nowRefresh < indexRefreshData)
            {
                return;
            }

            if (tours == null || tours.Length == 0)
            {
                payloadTours = Array.Empty<TourBadgeBindPayload>();
            }
            else
            {
                var payloadTours = await tours.Select(async tour =>
                {
                    var badgeCreator = tourBadgeCreator;
                    var title = tour.Title;
                    var img = String.IsNullOrEmpty(tour.Preview)
                        ? null
                        : await getPreviewImageUseCase.GetPreview(this, new Uri(baseUri, tour.Preview), true);
                    return new TourBadgeBindPayload(badgeCreator, title, img, tour);
                }).ToArray();

                this.payloadTours = payloadTours;
            }

            if (nowRefresh < indexRefreshData)
            {
                return;
            }

            // Badges are rebuilt before the inputs are recorded, so the next identical state takes
            // the status-only path.
            Refresh();

            lastEstates = estates;
            lastTourBagde = tours;

            await animationViewController.CreateAnimationView(info, false, true);

            
        }

        private void Refresh()
        {
            // Estates first, then tours, the same layout that the status-only update above
            // assumes.
            var payloads = new IBindPayload[payloadEstates.Length + payloadTours.Length];
            payloadEstates.CopyTo(payloads, 0);
            payloadTours.CopyTo(payloads, payloadEstates.Length);
            
            badgesController.Refresh(payloads);
        }

        private void ShowProblem(string problem)
        {
            loading.SetActive(false);
            animationViewController.CreateAnimationView(info, true, false);
            estateProblem.text = problem;
        }

        private void ShowLoading()
        {
            loading.SetActive(true);
            estateProblem.text = "";
            animationViewController.CreateAnimationView(info, true, false);
        }

        /// <summary>
        /// The spinner stays on while the auth window is opened.
        /// </summary>
        private void ShowAuth()
        {
            loading.SetActive(true);
            animationViewController.CreateAnimationView(info, true, false);
            estateProblem.text = "";
            lobbyNavigator.ShowWindow<AuthView>();
        }

        /// <summary>
        /// Both null counts as the same; one null or different lengths do not; otherwise elements
        /// are compared in order with Equals. An empty array does not match null.
        /// </summary>
        private bool IsSameEstate(Estate[] estates)
        {
            if (lastEstates == null && estates == null)
            {
                return true;
            }

            if (lastEstates == null || estates == null)
            {
                return false;
            }

            if (lastEstates.Length != estates.Length)
            {
                return false;
            }

            for (var i = 0; i < estates.Length; i++)
            {
                if (!estates[i].Equals(lastEstates[i]))
                {
                    return false;
                }
            }

            return true;
        }

        private bool IsSameTourBagde(TourBadge[] tours)
        {
            if (lastTourBagde == null && tours == null)
            {
                return true;
            }

            if (lastTourBagde == null || tours == null)
            {
                return false;
            }

            if (lastTourBagde.Length != tours.Length)
            {
                return false;
            }

            for (var i = 0; i < tours.Length; i++)
            {
                if (!tours[i].Equals(lastTourBagde[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public void BackCkick()
        {
            folderPresenter.Dispatch(new FolderIntent.Back());
        }

        /// <summary>
        /// Tests click subtypes in order and acts on the first match. LaunchTour goes to the
        /// navigator with the badge instead of the presenter, and an unmatched type does nothing.
        /// </summary>
        private void BadgeClick(BadgeViewTypeClick click)
        {
            if (click is BadgeViewTypeClick.EstateClick e)
            {
                folderPresenter.Dispatch(new FolderIntent.ShowTours(e.Id, e.Title));
                return;
            }

            if (click is BadgeViewTypeClick.LaunchTour lt)
            {
                lobbyNavigator.LaunchTour(lt.TourBadge);
                return;
            }
            
            if (click is BadgeViewTypeClick.DownloadTour dt)
            {
                // Tour actions pass only the click's Id to the presenter.
                folderPresenter.Dispatch(new FolderIntent.Download(click.Id));
                return;
            }

            if (click is BadgeViewTypeClick.DeleteTour dlt)
            {
                folderPresenter.Dispatch(new FolderIntent.Delete(click.Id));
                return;
            }

            if (click is BadgeViewTypeClick.CancelAndDeleteTour cadt)
            {
                folderPresenter.Dispatch(new FolderIntent.CancelAndDelete(click.Id));
                return;
            }

            if (click is BadgeViewTypeClick.PauseTour pt)
            {
                folderPresenter.Dispatch(new FolderIntent.Pause(click.Id));
                return;
            }

            if (click is BadgeViewTypeClick.UpdateTour ut)
            {
                folderPresenter.Dispatch(new FolderIntent.Update(click.Id));
                return;
            }
        }
    }
}
