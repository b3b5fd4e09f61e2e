/*
 * Turns folder intents and domain streams into FolderState values for the view, starting on the
 * portfolio tab. Bind sets an empty state, opens the portfolio list and subscribes once to tab
 * changes, each intent type and tour badge changes; those subscriptions last for the presenter's
 * lifetime. Switching tab, opening an estate's tours or going back clears the disposable and
 * subscribes anew, so only the streams of the current screen feed state. Each reducer builds a new
 * state from State.Value, mapping problems to a problem text, a toast, cached estates, a loading
 * state or a logout.
 */
using System;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases.EstateCases;
using Domain.UseCases.TourCases;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Folder
{
    public class FolderPresenter : Presenter<FolderState, FolderIntent, IFolderInteractor>
    {
        /// <summary>
        /// Holds only the subscriptions of the screen shown now. ShowPortfolio, ShowUser and
        /// ShowTours clear it before adding their own.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();
        /// <summary>
        /// Records which tab was last opened; Back and ChangeTab use it to choose which list to
        /// reload.
        /// </summary>
        private bool showPortfolio = true;
    
        public FolderPresenter(IFolderInteractor interactor) : base(interactor) { }

        protected override void Bind()
        {
            // An empty state must come first because ShowPortfolio builds its loading state from
            // State.Value.
            SetState(FolderState.CreateEmptyState());
            ShowPortfolio();
            

            // Not added to disposable, so tab changes keep arriving after the screen-level
            // subscriptions are cleared.
            interactor.ObserveShowPortfolioEstates()
                .Subscribe(ChangeTab);

            intents.Where(intent => intent is FolderIntent.RefreshPortfolioEstates)
                .Select(intent => intent as FolderIntent.RefreshPortfolioEstates)
                .Subscribe(RefreshPortfolio);
            
            intents.Where(intent => intent is FolderIntent.RefreshUserEstates)
                .Select(intent => intent as FolderIntent.RefreshUserEstates)
                .Subscribe(RefreshUser);
            
            intents.Where(intent => intent is FolderIntent.ShowTours)
                .Select(intent => intent as FolderIntent.ShowTours)
                .Subscribe(ShowTours);
            
            intents.Where(intent => intent is FolderIntent.Download)
                .Select(intent => intent as FolderIntent.Download)
                .Subscribe(Download);
            
            intents.Where(intent => intent is FolderIntent.Delete)
                .Select(intent => intent as FolderIntent.Delete)
                .Subscribe(Delete);
            
            intents.Where(intent => intent is FolderIntent.CancelAndDelete)
                .Select(intent => intent as FolderIntent.CancelAndDelete)
                .Subscribe(CancelAndDelete);
            
            intents.Where(intent => intent is FolderIntent.Pause)
                .Select(intent => intent as FolderIntent.Pause)
                .Subscribe(Pause);
            
            intents.Where(intent => intent is FolderIntent.Update)
                .Select(intent => intent as FolderIntent.Update)
                .Subscribe(Update);
            
            intents.Where(intent => intent is FolderIntent.Back)
                .Select(intent => intent as FolderIntent.Back)
                .Subscribe(BackToEstates);

            // Badge changes apply to whatever state is current, even while estates load, because
            // loading states carry the badge dictionary.
            interactor.ObserveAvailableToursChanges()
                .Subscribe(ChangeStatus);
        }

        private void ChangeTab(bool showPortfolioEstates)
        {
            // An empty BackTitle means the estate list, not a tour list, is shown, and then a
            // request for the tab already open does nothing. While a tour list is open, even the
            // same tab reloads: with showPortfolio true, BackTitle set and true passed in,
            // ShowPortfolio is still called.
            if (string.IsNullOrEmpty(State.Value.BackTitle) && showPortfolioEstates == showPortfolio)
            {
                return;
            }
        
            if (showPortfolioEstates)
            {
                ShowPortfolio();
                return;
            }
        
            ShowUser();
        }

        private void RefreshPortfolio(FolderIntent.RefreshPortfolioEstates obj)
        {
            interactor.RefreshPortfolioEstates();
        }

        private void RefreshUser(FolderIntent.RefreshUserEstates obj)
        {
            interactor.RefreshUserEstates();
        }

        private void ShowPortfolio()
        {
            showPortfolio = true;
            // Clearing first stops the previous screen's streams, so they cannot overwrite the new
            // state.
            disposable.Clear();
            // The loading state keeps only tour badges, so the old estates and back title vanish
            // until the new list arrives.
            SetState(FolderState.CreateLoadingState(State.Value));
            interactor.GetPortfolioEstatesAsObservable()
                .Subscribe(ChangePortfolioEstates)
                .AddTo(disposable);
        }
        
        private void ShowUser()
        {
            showPortfolio = false;
            disposable.Clear();
            SetState(FolderState.CreateLoadingState(State.Value));
            interactor.GetUserEstatesAsObservable()
                .Subscribe(ChangeUserEstates)
                .AddTo(disposable);

            // The user tab also subscribes to tours for estate id 0, so tour ids arrive alongside
            // the user estates.
            interactor.GetToursOfEstateAsObservable(0)
                .Subscribe(ChangeTours)
                .AddTo(disposable);
        }

        public void ShowTours(FolderIntent.ShowTours intent)
        {
            disposable.Clear();
            // The estate title becomes BackTitle. That marks a tour list as shown and lets
            // ChangeTab reload the estates when the tab is picked again.
            SetState(FolderState.CreateLoadingState(State.Value, null, intent.EstateTitle));
            interactor.GetToursOfEstateAsObservable(intent.EstateId)
                .Subscribe(ChangeTours)
                .AddTo(disposable);
        }

        private void ChangePortfolioEstates(Either<GetPortfolioEstatesProblem, Estate[]> obj)
        {
            // Left goes to the matching ReductorProblem overload. Right replaces the estates and
            // clears the loading, problem, toast and auth fields.
            obj.Match(
                problem => { ReductorProblem(problem); },
                estates => { SetState(FolderState.ChangeEstates(State.Value, estates)); });
        }
        
        private void ChangeUserEstates(Either<GetUserEstatesProblem, Estate[]> obj)
        {
            obj.Match(
                problem => { ReductorProblem(problem); },
                estates => { SetState(FolderState.ChangeEstates(State.Value, estates)); });
        }
        
        private void ReductorProblem(GetPortfolioEstatesProblem problem)
        {
            // If there are cached estates, they stay visible with the message as a toast and no
            // problem text. If there are none, the problem text replaces the list.
            if (problem is GetPortfolioEstatesProblem.SyncProblem syncProblem)
            {
                if (syncProblem.Problem is ObservePortfolioEstatesProblem.BadConnection)
                {
                    var message = Localization.Localized(R.BAD_CONNECTION_YES_IT_MY_FAULT_NODE_DEDICATED);
                    // Null and empty caches are handled alike, so an empty array also shows the
                    // problem text.
                    if (syncProblem.CachedEstates == null || syncProblem.CachedEstates.Length == 0)
                    {
                        SetState(FolderState.EstatesProblem(State.Value, null, 
                            Localization.Localized(R.CHECK_INTERNET), 
                            message, false));
                    }
                    else
                    {
                        SetState(FolderState.EstatesProblem(State.Value, 
                            syncProblem.CachedEstates, null,
                            message, false));
                    }
                }
                
                if (syncProblem.Problem is ObservePortfolioEstatesProblem.Internal)
                {
                    var message = Localization.Localized(R.SERVER_SHITS_STORY_TIME_IM_SORRY);
                    if (syncProblem.CachedEstates == null || syncProblem.CachedEstates.Length == 0)
                    {
                        SetState(FolderState.EstatesProblem(State.Value, null, 
                            Localization.Localized(R.SERVER_SHITS), 
                            message, false));
                    }
                    else
                    {
                        SetState(FolderState.EstatesProblem(State.Value, syncProblem.CachedEstates, null, 
                            message, false));
                    }
                }
            }
            else
            {
                // Outside sync problems, NotFound shows the no-estates text without a toast and
                // NeverEverUpdated shows loading. Any other kind, like an unmatched sync problem,
                // leaves the state as it is.
                if (problem is GetPortfolioEstatesProblem.NotFound)
                {
                    SetState(FolderState.EstatesProblem(State.Value, null, 
                        Localization.Localized(R.NO_ESTATES_FOR_PORTFOLIO), 
                        null, false));
                }
                else if (problem is GetPortfolioEstatesProblem.NeverEverUpdated)
                {
                    SetState(FolderState.CreateLoadingState(State.Value));
                }
            }
        }
        
        private void ReductorProblem(GetUserEstatesProblem problem)
        {
            // NoAuth sets only the auth flag, with no estates, text or toast, and returns before
            // the other checks.
            if (problem is GetUserEstatesProblem.NoAuth)
            {
                SetState(FolderState.EstatesProblem(State.Value, null, 
                    null, null, true));
                return;
            }
            
            if (problem is GetUserEstatesProblem.SyncProblem syncProblem)
            {
                if (syncProblem.Problem is ObserveUserEstatesProblem.BadConnection)
                {
                    var message = Localization.Localized(R.BAD_CONNECTION_YES_IT_MY_FAULT_NODE_DEDICATED);
                    if (syncProblem.CachedEstates == null || syncProblem.CachedEstates.Length == 0)
                    {
                        SetState(FolderState.EstatesProblem(State.Value, null, 
                            Localization.Localized(R.CHECK_INTERNET), 
                            message, false));
                    }
                    else
                    {
                        SetState(FolderState.EstatesProblem(State.Value, 
                            syncProblem.CachedEstates, null,
                            message, false));
                    }
                }
                
                // Bad auth data and a banned user both show loading and log out; Logout then also
                // requests a user-estates refresh.
                if (syncProblem.Problem is ObserveUserEstatesProblem.BadAuthData 
                    || syncProblem.Problem is ObserveUserEstatesProblem.UserBanned)
                {
                    SetState(FolderState.CreateLoadingState(State.Value));
                    interactor.Logout();
                }
                
                if (syncProblem.Problem is ObserveUserEstatesProblem.Internal serverProblem)
                {
                    var message = Localization.Localized(R.SERVER_SHITS_STORY_TIME_IM_SORRY);
                    // When the server sends its own message, it is added on a new line under the
                    // localized text.
                    if (!string.IsNullOrEmpty(serverProblem.Message))
                    {
                        message = message + "\n" + serverProblem.Message;
                    }
                    
                    // A server message containing this text is handled like bad auth data: the
                    // combined message shows as a toast over a loading state and the user is
                    // logged out, instead of seeing the error.
                    if (!string.IsNullOrEmpty(serverProblem.Message) && serverProblem.Message.Contains("Token is invalid"))
                    {
                        SetState(FolderState.CreateLoadingState(State.Value, message));
                        interactor.Logout();
                        return;
                    }
                    
                    if (syncProblem.CachedEstates == null || syncProblem.CachedEstates.Length == 0)
                    {
                        SetState(FolderState.EstatesProblem(State.Value, null, 
                            Localization.Localized(R.SERVER_SHITS), 
                            message, false));
                    }
                    else
                    {
                        SetState(FolderState.EstatesProblem(State.Value, syncProblem.CachedEstates, null, 
                            message, false));
                    }
                }
            }
            else if (problem is GetUserEstatesProblem.NotFound)
            {
                // NotFound on the user tab reuses the portfolio no-estates text.
                SetState(FolderState.EstatesProblem(State.Value, null, 
                    Localization.Localized(R.NO_ESTATES_FOR_PORTFOLIO), 
                    null, false));
            }
        }

        private void ChangeTours(Either<GetToursOfEstateProblems, int[]> obj)
        {
            // Right replaces the tour ids, keeps estates, the estate problem and auth, and clears
            // the toast. Left goes to the tours ReductorProblem.
            obj.Match(
                problem => { ReductorProblem(problem); },
                toursId => { SetState(FolderState.ChangeTours(State.Value, toursId)); });
        }

        private void ChangeStatus(Either<TourIsUnavailableForUser, TourBadge> change)
        {
            // Left drops the tour's badge and Right stores or replaces it. Either way, Tours is
            // rebuilt from the current tour ids.
            change.Match(
                unavailableTour => { SetState(FolderState.TourUnavailable(State.Value, unavailableTour)); },
                tour => { SetState(FolderState.TourStatusChanged(State.Value, tour)); });
        }

        private void BackToEstates(FolderIntent.Back intent)
        {
            // Reopens the list of the last chosen tab. The new loading state clears BackTitle,
            // which ChangeTab then reads as the list view.
            if (showPortfolio)
            {
                ShowPortfolio();
                return;
            }
        
            ShowUser();
        }

        /// <summary>
        /// The tour action handlers only forward the id and change no state; status updates come
        /// only through the badge stream.
        /// </summary>
        private void Download(FolderIntent.Download intent)
        {
            interactor.DownloadTour(intent.TourId);
        }

        private void Delete(FolderIntent.Delete intent)
        {
            interactor.DeleteTour(intent.TourId);
        }
        
        private void CancelAndDelete(FolderIntent.CancelAndDelete intent)
        {
            interactor.CancelAndDeleteTour(intent.TourId);
        }
        
        private void Pause(FolderIntent.Pause intent)
        {
            interactor.PauseTour(intent.TourId);
        }

        private void Update(FolderIntent.Update intent)
        {
            interactor.UpdateTour(intent.TourId);
        }
        
        private void ReductorProblem(GetToursOfEstateProblems problem)
        {
            // An empty estate passes null tour ids, which makes FolderState set ProblemTour to its
            // display-error text. Other tour problems change nothing.
            if (problem is GetToursOfEstateProblems.EstateIsEmpty)
            {
                SetState(FolderState.ChangeTours(State.Value, null));
            }
        }
    }
}
