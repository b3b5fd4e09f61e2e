/*
 * Download manager operations on tours by id, singly or as arrays, plus a stream of availability
 * changes. Each emission is either a TourBadge or a TourIsUnavailableForUser result. Update and
 * resume also take a texture resolution; delete, cancel-and-delete and pause take ids alone.
 */
using System;
using Domain.Entities;
using Domain.UseCases.TourCases;
using UiKit.Base;

namespace UiKit.DownloadManager
{
    public interface IDownloadManagerInteractor: IInteractor
    {
        IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges();
        void DeleteTour(int tourId);
        void DeleteTours(int[] tourIds);
        void UpdateTour(int tourId, int texturesResolution);

        void UpdateTours(int[] tourIds, int texturesResolution);
        void CancelDownloadAndDeleteTour(int tourId);
        void CancelDownloadAndDeleteTours(int[] tourIds);
        void PauseTour(int tourId);
        void ResumeTour(int tourId, int texturesResolution);
    }
}
