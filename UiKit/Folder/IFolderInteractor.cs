/*
 * Lobby folder contract covering user and portfolio estate lists, the tours of an estate, tour
 * downloads and logout. Each stream returns Either, pairing its result with its own problem type.
 * The tours of an estate arrive as an int array for a given estate id. Download, delete, update
 * and pause act on a single tour id, with no resolution argument.
 */
using System;
using Domain.Entities;
using Domain.UseCases.EstateCases;
using Domain.UseCases.TourCases;
using UiKit.Base;

namespace UiKit.Folder
{
    public interface IFolderInteractor : IInteractor
    {
        IObservable<Either<GetUserEstatesProblem, Estate[]>> GetUserEstatesAsObservable();
        IObservable<Either<GetPortfolioEstatesProblem, Estate[]>> GetPortfolioEstatesAsObservable();
        void RefreshUserEstates();
        void RefreshPortfolioEstates();
        void Logout();
        IObservable<bool> ObserveShowPortfolioEstates();
        IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges();
        IObservable<Either<GetToursOfEstateProblems, int[]>> GetToursOfEstateAsObservable(int estateId);

        void DownloadTour(int tourId);
        void DeleteTour(int tourId);
        void CancelAndDeleteTour(int tourId);
        void PauseTour(int tourId);
        void UpdateTour(int tourId);
        void RestoreDownloadingTours();
    }
}
