/*
 * Republishes tour points from the playing tour's PointHandlerModule on one long-lived subject, so
 * consumers keep a single subscription across tour launches. On Playing it subscribes to the
 * module if the tour has one. On NothingIsHappening it drops the module subscriptions, and any
 * other status leaves them in place.
 */
using System;
using Core.TourBuilder;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using SharedGateways.TourLaunch;
using UiKit.Base;
using UniRx;

namespace UiKit.Action
{
    public class TourPointUseCase
    {
        private readonly UniRx.Subject<TourPoint> tourPointSubject = new Subject<TourPoint>();
        private readonly CompositeDisposable disposable = new CompositeDisposable();

        public IObservable<TourPoint> TourPointAsObservable() => tourPointSubject;

        public TourPointUseCase(GetLaunchedTour getLaunchedTour)
        {
            getLaunchedTour.Observe().Subscribe(HandleTourStatus);
        }
        
        private void HandleTourStatus(TourLaunchStatus status)
        {
            switch (status)
            {
                case TourLaunchStatus.Playing playing: HandlePlayingTourStatus(playing);
                    break;
                case TourLaunchStatus.NothingIsHappening:
                    // If Playing arrives twice with no NothingIsHappening between them, both
                    // module subscriptions stay live until this clear.
                    disposable.Clear();
                    break;
            }
        }

        private void HandlePlayingTourStatus(TourLaunchStatus.Playing playing)
        {
            var pointHandlerModule = playing.TourObject.GetModule<PointHandlerModule>();
            if (pointHandlerModule != null)
            {
                pointHandlerModule.AsObservable().Subscribe(point =>
                {
                    tourPointSubject.OnNext(point);
                }).AddTo(disposable);
            }
        }
    }
}
