/*
 * Gives the folder presenter one facade over the estate, tour, auth and caching use cases, mostly
 * by passing calls straight through. Estate lists and tour badge changes come back as observables
 * that carry either a problem or the data. Tour actions are fire-and-forget calls keyed by tour
 * id. A few methods add behavior: the user-estates stream requests a refresh when it reports
 * NotFound, logout is followed by a user-estates refresh, and cancel-and-delete orders its two
 * steps.
 */
using System;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.AuthCases;
using Domain.UseCases.CachingCases;
using Domain.UseCases.EstateCases;
using Domain.UseCases.TourCases;
using UiKit.Base;
using UiKit.TabEstates;
using UniRx;
using UnityEngine;

namespace UiKit.Folder
{
    public class FolderInteractor : IFolderInteractor
    {
        /// <summary>
        /// Each use case is set once in the constructor and never replaced.
        /// </summary>
        private readonly GetUserEstates getUserEstates;
        private readonly RefreshDataRenameMePlease refreshDataRenameMePlease;
        private readonly GetPortfolioEstates getPortfolioEstates;
        private readonly Domain.UseCases.AuthCases.Logout logout;
        private readonly TabEstatesUseCase tabEstatesGateway;
        private readonly GetToursOfEstate getToursOfEstate;
        private readonly DeleteTour deleteTour;
        private readonly DownloadTour downloadTour;
        private readonly CancelTourDownloading cancelTourDownloading;
        private readonly GetTourBadgeChanges getTourBadgeChanges;

        public FolderInteractor(
            GetUserEstates getUserEstates,
            GetPortfolioEstates getPortfolioEstates,
            RefreshDataRenameMePlease refreshDataRenameMePlease,
            Domain.UseCases.AuthCases.Logout logout,
            TabEstatesUseCase tabEstatesGateway,
            GetToursOfEstate getToursOfEstate,
            GetTourBadgeChanges getTourBadgeChanges,
            DeleteTour deleteTour,
            DownloadTour downloadTour,
            CancelTourDownloading cancelTourDownloading)
        {
            this.getUserEstates = getUserEstates;
            this.getPortfolioEstates = getPortfolioEstates;
            this.refreshDataRenameMePlease = refreshDataRenameMePlease;
            this.logout = logout;
            this.tabEstatesGateway = tabEstatesGateway;
            this.getToursOfEstate = getToursOfEstate;
            this.getTourBadgeChanges = getTourBadgeChanges;
            this.deleteTour = deleteTour;
            this.downloadTour = downloadTour;
            this.cancelTourDownloading = cancelTourDownloading;
        }

        public IObservable<Either<GetPortfolioEstatesProblem, Estate[]>> GetPortfolioEstatesAsObservable()
        {
            return getPortfolioEstates.Observe();
        }

        public IObservable<Either<GetUserEstatesProblem, Estate[]>> GetUserEstatesAsObservable()
        {
            // Do runs its check on every emission for every subscriber, so each NotFound a
            // subscriber sees starts its own refresh. The emission itself passes on unchanged.
            return getUserEstates.Observe()
                .Do(either => {
                    if (either.TryGetLeft(out var problem) &&
                        problem is GetUserEstatesProblem.NotFound) {
                        RefreshUserEstates();
                    }
                });
                
        }

        public IObservable<bool> ObserveShowPortfolioEstates()
        {
            return tabEstatesGateway.ObserveShowPortfolioEstates();
        }

        public void RefreshUserEstates()
        {
            refreshDataRenameMePlease.RefreshUserEstates();
        }

        public void RefreshPortfolioEstates()
        {
            refreshDataRenameMePlease.RefreshPortfolioEstates();
        }

        public void Logout()
        {
            Debug.Log("Logout");
            // The refresh below runs only after Execute returns, so it asks for user estates under
            // whatever auth state Execute leaves behind.
            logout.Execute();
            RefreshUserEstates();
        }

        /// <summary>
        /// Emits per-tour changes: Left when a tour has become unavailable, Right with its new
        /// badge.
        /// </summary>
        public IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges()
        {
            return getTourBadgeChanges.Observe();
        }

        /// <summary>
        /// Each call asks the use case for a new observable for the given estate id. The presenter
        /// passes 0 here when it opens the user tab.
        /// </summary>
        public IObservable<Either<GetToursOfEstateProblems, int[]>> GetToursOfEstateAsObservable(int estateId)
        {
            return getToursOfEstate.Observe(estateId);
        }

        public async void DeleteTour(int tourId)
        {
            await deleteTour.Execute(tourId);
        }

        public void DownloadTour(int tourId)
        {
            // The configured resolution is read on each call, so changing the setting applies to
            // the next download that starts.
            downloadTour.Execute(tourId, Configuration.Value<int>(Cfg.TargetCubemapFaceResolution));
        }
        
        /// <summary>
        /// Cancel runs before delete so the download stops before the tour's data is removed. As
        /// in DeleteTour, async void: a failed delete is not returned to the caller.
        /// </summary>
        public async void CancelAndDeleteTour(int tourId)
        {
            cancelTourDownloading.Execute(tourId);
            await deleteTour.Execute(tourId);
        }

        /// <summary>
        /// Pausing only stops the download through the cancel use case; unlike CancelAndDeleteTour,
        /// no delete follows.
        /// </summary>
        public void PauseTour(int tourId)
        {
            cancelTourDownloading.Execute(tourId);
        }

        /// <summary>
        /// Updating reuses the download path, including the cubemap resolution read from
        /// configuration at call time.
        /// </summary>
        public void UpdateTour(int tourId)
        {
            DownloadTour(tourId);
        }

        /// <summary>
        /// Hands the restarting of downloads that were in progress to the download use case.
        /// </summary>
        public void RestoreDownloadingTours()
        {
            downloadTour.RestoreDownloadingTours();
        }
    }
}
