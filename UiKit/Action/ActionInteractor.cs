/*
 * Turns executed ActionTour actions into requests to launch another tour. It tracks the playing
 * tour the same way as the goto interactor. For each action it picks a start point, publishes a
 * LaunchIntent on LauchTourAsObservable and then stops the current tour. How the intent is acted
 * on is left to whoever subscribes.
 */
using System;
using Core;
using Core.TourBuilder;
using Core.TourModules.ActionModule;
using Core.TourModules.RegularModule;
using Domain.Entities;
using Domain.UseCases.ActionCases;
using Domain.UseCases.CoreCases;
using UiKit.Base;
using UiKit.VR;
using UniRx;
using UnityEngine;

namespace UiKit.Action
{
    public class ActionTourInteractor : IActionTourInteractor, IInteractor
    {
        private readonly UniRx.Subject<LaunchIntent> lauchTourSubject = new Subject<LaunchIntent>();
        private readonly StopLaunchedTour stopLaunchedTour;
        private ITourObject tourObject;

        /// <summary>
        /// The stream is a plain Subject, so a subscriber receives only the intents emitted after
        /// it subscribes.
        /// </summary>
        public IObservable<LaunchIntent> LauchTourAsObservable() => lauchTourSubject;

        public ActionTourInteractor(ExecuteActionUseCase executeActionUseCase, StopLaunchedTour stopLaunchedTour, GetLaunchedTour getLaunchedTour)
        {
            this.stopLaunchedTour = stopLaunchedTour;
            getLaunchedTour.Observe().Subscribe(HandleTourStatus);
            executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.Item1 is ActionTour)
                .Select(action => action.Item1 as ActionTour)
                .Subscribe(Execute);
        }

        private void HandleTourStatus(TourLaunchStatus status)
        {
            switch (status)
            {
                case TourLaunchStatus.Playing playing: tourObject = playing.TourObject;
                    break;
                default:
                    tourObject = null;
                    break;
            }
        }

        /// <summary>
        /// The start point is chosen in order. With a playing tour and keep_position set, it keeps
        /// the current point's position and the spectator's rotation. Otherwise an explicit skybox
        /// is used with action.q. Otherwise the start point is null.
        /// </summary>
        private void Execute(ActionTour action)
        {
            IStartPoint startPoint;
            if (tourObject != null && action.keep_position)
            {
                var regularModule = tourObject.GetModule<RegularModule>();
                // Falls back to the identity rotation when the RegularModule or its Spectator is
                // missing.
                var playerRotation = regularModule != null && regularModule.Spectator != null ? regularModule.Spectator.transform.rotation : Quaternion.identity;
                startPoint = new StartPointKeepPosition(tourObject.CurrentTourPoint.Position, playerRotation);
            }
            else if (action.skybox != null)
            {
                startPoint = new SkyboxPoint(action.skybox.Value, action.q);
            }
            else
            {
                startPoint = null;
            }
            // The intent is published before stopLaunchedTour.Execute runs, so subscribers receive
            // it before this call stops the old tour.
            lauchTourSubject.OnNext(new LaunchIntent(action.id, startPoint));
            stopLaunchedTour.Execute();
        }
    }

    /// <summary>
    /// Carries the id of the tour to launch and an optional start point; a null startPoint means no
    /// start point was chosen.
    /// </summary>
    public class LaunchIntent
    {
        public readonly int id;
        public readonly IStartPoint startPoint;

        public LaunchIntent(int id, IStartPoint startPoint)
        {
            this.id = id;
            this.startPoint = startPoint;
        }
    }
}
