/*
 * DollhouseUseCase follows the launched tour and keeps its dollhouse module in a BehaviorSubject
 * that starts as null. A playing tour publishes its module, and the NothingIsHappening status
 * clears it. IsInDollhouseAsObservable always reports on whichever module is current.
 */
using System;
using Core.TourModules.DollhouseModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UniRx;

namespace Domain.UseCases {
    public class DollhouseUseCase {
        readonly BehaviorSubject<DollhouseModule> dollmodule = new BehaviorSubject<DollhouseModule>(null);

        public DollhouseUseCase(GetLaunchedTour getLaunchedTour) {
            getLaunchedTour.Observe().Subscribe(HandleTourStatus);
        }

        void HandleTourStatus(TourLaunchStatus status) {
            // Statuses other than Playing and NothingIsHappening leave the current module
            // unchanged.
            if (status is TourLaunchStatus.Playing playing) {
                HandlePlayingTourStatus(playing);
                return;
            }

            if (status is TourLaunchStatus.NothingIsHappening) {
                HandleStoppingTourStatus();
            }
        }

        void HandleStoppingTourStatus() {
            dollmodule.OnNext(null);
        }

        void HandlePlayingTourStatus(TourLaunchStatus.Playing playing) {
            var tourObject = playing.TourObject;
            // A null tour object, or a tour whose GetModule returns null, publishes null, which
            // reads as "not in dollhouse" downstream.
            dollmodule.OnNext(tourObject?.GetModule<DollhouseModule>());
        }

        public IObservable<bool> IsInDollhouseAsObservable() {
            // Switch drops the previous module's stream whenever the module changes, and a null
            // module reports a single false.
            return dollmodule.Select(value => value == null
                                               ? Observable.Return(false)
                                               : value.IsInDollhouseAsObservable)
                             .Switch();
        }
    }
}
