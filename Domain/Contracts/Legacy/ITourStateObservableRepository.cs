/*
 * Holds one tour's playing status: Get reads it, Set changes it and OnStateChanged streams it.
 */
using System;
using Domain.Entities.Logger;

namespace Domain.Contracts.Legacy
{
    public interface ITourStateObservableRepository
    {
        IObservable<TourPlayingStatus> OnStateChanged { get; }
        int TourId { get; set; }
        TourPlayingStatus Get();
        void Set(TourPlayingStatus status);
    }
}
