/*
 * Keeps the playing status of a tour, starting at NotStarted, and pushes every Set to subscribers;
 * TourId is stored alongside but is not tied to the status.
 */
namespace SharedGateways
{
    using System;
    using Domain.Contracts.Legacy;
    using Domain.Entities;
    using Domain.Entities.Logger;
    using UniRx;

    public class TourStateObservableRepository :
        ITourStateObservableRepository
    {
        private TourPlayingStatus state;
        private readonly Subject<TourPlayingStatus> stateChangedSubject;

        public TourStateObservableRepository()
        {
            state = TourPlayingStatus.NotStarted;
            stateChangedSubject = new Subject<TourPlayingStatus>();
        }

        /// <summary>
        /// A plain Subject replays nothing, so a late subscriber must call Get for the current
        /// status.
        /// </summary>
        public IObservable<TourPlayingStatus> OnStateChanged =>
            stateChangedSubject;

        public int TourId { get; set; }

        public TourPlayingStatus Get()
        {
            return state;
        }

        public void Set(TourPlayingStatus status)
        {
            this.state = status;
            stateChangedSubject.OnNext(status);
        }
    }
}
