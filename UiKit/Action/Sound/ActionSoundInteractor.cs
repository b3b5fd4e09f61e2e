/*
 * Feeds the sound presenter two streams. One is the sound to play, taken from executed actions;
 * the other is the tour object now playing, taken from the tour launch status. An executed sound
 * action is passed on, and any other executed action sends null, which stops the sound.
 */
using Core;
using Core.TourModules.ActionModule;
using Domain.Entities;
using Domain.UseCases.ActionCases;
using Domain.UseCases.CoreCases;
using System;
using UniRx;

namespace UiKit.Action.Sound
{
    public class ActionSoundInteractor : IActionSoundInteractor
    {
        private readonly Subject<ActionSound> actionSubject = new();
        private readonly Subject<ITourObject> tourObjectSubject = new();
        public IObservable<ActionSound> ActionSoundAsObservable() => actionSubject;
        public IObservable<ITourObject> TourObjectAsObservable() => tourObjectSubject;

        public ActionSoundInteractor(ExecuteActionUseCase executeActionUseCase, GetLaunchedTour getLaunchedTour)
        {
            executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.Item1 is ActionSound)
                .Select(action => action.Item1 as ActionSound)
                .Subscribe(action =>
                {
                    actionSubject.OnNext(action);
                });

            // This filter is the opposite of the one above, so every executed action produces
            // exactly one emission.
            executeActionUseCase.ExecuteAsObservable()
                .Where(action => !(action.Item1 is ActionSound))
                .Subscribe(action =>
                {
                    actionSubject.OnNext(null);
                });
            
            getLaunchedTour.Observe()
                .Subscribe(HandleTourStatus);
        }

        /// <summary>
        /// Only Playing and NothingIsHappening change the tour object; any other status leaves the
        /// last emitted one in place.
        /// </summary>
        private void HandleTourStatus(TourLaunchStatus status)
        {
            if (status is TourLaunchStatus.Playing playing)
                tourObjectSubject.OnNext(playing.TourObject);
            else if (status is TourLaunchStatus.NothingIsHappening)
                tourObjectSubject.OnNext(null);
        }
    }
}
