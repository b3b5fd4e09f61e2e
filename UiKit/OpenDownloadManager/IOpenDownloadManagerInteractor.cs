/*
 * Streams tour availability changes, each either a TourBadge or a TourIsUnavailableForUser result.
 */
using System;
using Domain.Entities;
using UiKit.Base;

namespace UiKit.OpenDownloadManager
{
    public interface IOpenDownloadManagerInteractor: IInteractor
    {
        IObservable<Either<Domain.UseCases.TourCases.TourIsUnavailableForUser, TourBadge>> ObserveAvailableToursChanges();
    }
}
