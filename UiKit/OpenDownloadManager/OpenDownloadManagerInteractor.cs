/*
 * Hands the tour badge change stream from the GetTourBadgeChanges use case to the presenter
 * unchanged, typed as either an unavailable-tour result or a tour badge.
 */
using System;
using Domain.Entities;
using Domain.UseCases.TourCases;
using UiKit.Base;

namespace UiKit.OpenDownloadManager
{
    public class OpenDownloadManagerInteractor : IOpenDownloadManagerInteractor
    {
        readonly GetTourBadgeChanges getTourBadgeChanges;

        public OpenDownloadManagerInteractor(GetTourBadgeChanges getTourBadgeChanges)
        {
            this.getTourBadgeChanges = getTourBadgeChanges;
        }

        public IObservable<Either<TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges()
        {
            return getTourBadgeChanges.Observe();
        }
    }
}
