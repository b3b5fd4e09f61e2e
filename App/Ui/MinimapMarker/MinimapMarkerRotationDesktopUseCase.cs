/*
 * While a tour is playing, publishes the spectator's yaw in degrees for the minimap marker. The
 * constructor listens to the launched-tour status. A Playing status starts watching the spectator
 * rotation, and a NothingIsHappening status drops every watch. Any other status is ignored.
 */
using System;
using Core.TourModules.RegularModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.MinimapMarker;
using UniRx;

namespace App.Ui.MinimapMarker
{
    public class MinimapMarkerRotationDesktopUseCase : IMinimapMarkerRotationUseCase
    {
        private Subject<float> subjectMinimapRotation = new Subject<float>();
        private CompositeDisposable disposable = new CompositeDisposable();
        
        public MinimapMarkerRotationDesktopUseCase(GetLaunchedTour getLaunchedTour)
        {
            getLaunchedTour.Observe().Subscribe(HandleTourStatus);
        }
        
        private void HandleTourStatus(TourLaunchStatus status)
        {
            // Only the two matched status types act; any other status falls through and leaves the
            // current watch running.
            switch (status)
            {
                case TourLaunchStatus.Playing playing:
                    HandlePlayingTourStatus(playing);
                    break;
                case TourLaunchStatus.NothingIsHappening _:
                    HandleStoppingTourStatus();
                    break;
            }
        }

        private void HandlePlayingTourStatus(TourLaunchStatus.Playing playing)
        {
            // ObserveEveryValueChanged polls the rotation and emits only when it changes. Only the
            // Y Euler angle is sent, in the 0 to 360 range that Unity reports, for example 270
            // when the spectator faces that way. Each Playing status adds a subscription here.
            playing.TourObject
                .GetModule<RegularModule>()
                .Spectator
                .ObserveEveryValueChanged(spectator => spectator.Rotation)
                .Subscribe(rot => subjectMinimapRotation.OnNext(rot.eulerAngles.y))
                .AddTo(disposable);
        }
        
        private void HandleStoppingTourStatus()
        {
            // Disposes all rotation watches; the subject stays open, so subscribers keep their
            // subscription for the next tour.
            disposable.Clear();
        }

        IObservable<float> IMinimapMarkerRotationUseCase.Observe()
        {
            return subjectMinimapRotation;
        }
    }
}
