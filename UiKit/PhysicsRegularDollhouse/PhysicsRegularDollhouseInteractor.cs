/*
 * Switches Physics.queriesHitBackfaces with the tour state. It is turned on when a tour starts
 * playing. After that it follows the dollhouse stream, off inside the dollhouse and on outside it.
 * When the tour stops it is turned off and the dollhouse subscription is cleared.
 */
using Core.TourModules.DollhouseModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.PhysicsRegularDollhouse {
    public class PhysicsRegularDollhouseInteractor : IPhysicsRegularDollhouseInteractor, IInteractor {
        private readonly UniRx.CompositeDisposable disposable = new UniRx.CompositeDisposable();

        public PhysicsRegularDollhouseInteractor(GetLaunchedTour getLaunchedTour) {
            getLaunchedTour.Observe().Subscribe(status => {
                if (status is TourLaunchStatus.Playing playing) {
                    Physics.queriesHitBackfaces = true;
                    if (playing.TourObject.TryGetModule<DollhouseModule>(out var module))
                        module.IsInDollhouseAsObservable.Subscribe(IsInDollhouse).AddTo(disposable);
                }

                if (status is TourLaunchStatus.Stopping) {
                    Physics.queriesHitBackfaces = false;
                    // Clearing drops the dollhouse subscription, so a later Playing status
                    // subscribes once more rather than adding to an old one.
                    disposable.Clear();
                }
            });
        }
        
        private void IsInDollhouse(bool dollhouse) {
            Physics.queriesHitBackfaces = !dollhouse;
        }
    }
}
