/*
 * Listens for executed goto actions and moves the running tour to a target skybox. The constructor
 * subscribes to the launched-tour status, which keeps tourObject set only while a tour is playing.
 * It also subscribes to the shared action stream, filtered to ActionGoto. Execute builds a
 * TimePoint from either an absolute skybox or an offset from the current point, and pushes it into
 * the tour's TargetPoint.
 */
using System;
using Core.TourModules.ActionModule;
using Domain.Entities;
using Domain.UseCases.ActionCases;
using Domain.UseCases.CoreCases;
using UiKit.Base;
using UiKit.VR;
using UniRx;
using UnityEngine;

namespace UiKit.Action
{
    public class ActionGotoInteractor : IActionGotoInteractor, IInteractor
    {
        private Core.ITourObject tourObject;
        private readonly IDisplayModeRepository displayModeRepository;

        public ActionGotoInteractor(ExecuteActionUseCase executeActionUseCase, GetLaunchedTour getLaunchedTour, IDisplayModeRepository displayModeRepository)
        {
            this.displayModeRepository = displayModeRepository;
            getLaunchedTour.Observe().Subscribe(HandleTourStatus);
            executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.Item1 is ActionGoto)
                .Select(action => action.Item1 as ActionGoto)
                .Subscribe(Execute);
        }
        
        /// <summary>
        /// Any status other than Playing clears tourObject, so Execute drops goto actions that
        /// arrive while nothing is playing.
        /// </summary>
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

        private void Execute(ActionGoto action)
        {
            if (tourObject == null) return;
            // In VR mode the action's rotation goes through RegularModule.ResetRightAxis; in any
            // other mode it is used unchanged.
            var skyboxRotation = displayModeRepository.Get() == DisplayMode.VrMode ? Core.TourModules.RegularModule.RegularModule.ResetRightAxis(action.q) : action.q;
            // An absolute skybox wins over skybox_offset, and if neither is set nothing is sent.
            // The duration is divided by 1000f, so a duration of 1500 becomes 1.5 in the
            // TimePoint.
            if (action.skybox.HasValue)
            {
                tourObject.TargetPoint.OnNext(new Core.TimePoint(action.skybox.Value, skyboxRotation, action.duration / 1000f));
            }
            else if (action.skybox_offset != null)
            {
                // The offset is added to the current point's id: from point 10, an offset of -2
                // targets point 8.
                tourObject.TargetPoint.OnNext(new Core.TimePoint(tourObject.CurrentTourPoint.Id + action.skybox_offset.Value, skyboxRotation, action.duration / 1000f));
            }
        }
    }
}
