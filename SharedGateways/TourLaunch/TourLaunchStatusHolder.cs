/*
 * Holds the current tour launch status in a ReactiveProperty that starts at the shared
 * NothingIsHappening value. Observe hands out the property itself, so a new subscriber first
 * receives the current status.
 */
namespace SharedGateways.TourLaunch
{
    using System;
    using Domain.Contracts;
    using Domain.Entities;
    using UniRx;
    using Zenject;

    public class TourLaunchStatusHolder : ITourLaunchStatusHolder
    {
        private static readonly TourLaunchStatus.NothingIsHappening
            NothingIsHappening =
                new TourLaunchStatus.NothingIsHappening();

        private readonly ReactiveProperty<TourLaunchStatus> status =
            new ReactiveProperty<TourLaunchStatus>(NothingIsHappening);

        public TourLaunchStatus Get()
        {
            return status.Value;
        }

        public void Set(TourLaunchStatus value)
        {
            status.Value = value;
        }

        public IObservable<TourLaunchStatus> Observe()
        {
            return status;
        }

        /// <summary>
        /// Subscribers see the trouble status and then NothingIsHappening at once; Get afterwards
        /// returns NothingIsHappening.
        /// </summary>
        public void SetAsTrouble(TourLaunchStatus value)
        {
            status.Value = value;
            status.Value = NothingIsHappening;
        }
    }
}
