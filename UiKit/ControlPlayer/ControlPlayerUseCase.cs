/*
 * Turns tour launch status into a title stream. While a tour plays, the title of each point from
 * its point handler module is published. When nothing is happening, the title is emptied and the
 * point subscription is dropped.
 */
using System;
using Domain.UseCases.CoreCases;
using Domain.Entities;
using SharedGateways.TourLaunch;
using UniRx;

namespace UiKit.ControlPlayer
{
    public class ControlPlayerUseCase
    {
        private readonly Subject<string> title = new Subject<string>();
        private CompositeDisposable disposable=new CompositeDisposable();
        public IObservable<string> TitleAsObservable()
        {
            return title;
        }

        public ControlPlayerUseCase(GetLaunchedTour getLaunchedTour)
        {
            // A Subject keeps no value and has no subscribers yet during construction, so this
            // empty title reaches no one.
            title.OnNext(string.Empty);
            getLaunchedTour.Observe().Subscribe(HandleTourStatus);
        }

        private void HandleTourStatus(TourLaunchStatus status)
        {
            switch (status)
            {
                case TourLaunchStatus.Playing playing: HandlePlayingTourStatus(playing); break;
                case TourLaunchStatus.NothingIsHappening nothingIsHappening: HandleStoppingTourStatus(); break;
            }
        }

        private void HandleStoppingTourStatus()
        {
            title.OnNext(string.Empty);
            disposable.Clear();
        }

        private void HandlePlayingTourStatus(TourLaunchStatus.Playing playing)
        {
            var pointHandlerModule = playing.TourObject.GetModule<PointHandlerModule>();
            // A tour without the point handler module leaves the title unchanged.
            if(pointHandlerModule != null)
                pointHandlerModule.AsObservable().Subscribe(point =>
                    {
                        title.OnNext(point.Title);
                    })
                    .AddTo(disposable);
        }
    }
}
