/*
 * Connects the overlay presenter to domain use cases. It exposes streams for settings changes, the
 * controller's overlays and overlay visibility, and it forwards action execution and no-action
 * clicks. Visibility is the negation of the dollhouse flag, so overlays show only outside
 * dollhouse mode. It tracks the playing tour object from the launch-status stream, so plain clicks
 * can be pushed into that tour's raw point stream. Element dictionaries passed to
 * ChangeOverlayElements are sent on through a subject to its subscribers.
 */
using System;
using System.Collections.Generic;
using Core.TourModules.OverlayModule;
using Core.Utils;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.ActionCases;
using Domain.UseCases.CoreCases;
using Newtonsoft.Json;
using UiKit.Settings;
using UniRx;
using UnityEngine;

namespace UiKit.Overlay
{
    public class OverlayInteractor : IOverlayInteractor
    {
        private readonly IOverlayController overlayController;
        private readonly DollhouseUseCase dollhouseUseCase;
        private readonly SettingsUseCase settingsUseCase;
        private readonly ExecuteActionUseCase executeActionUseCase;
        private readonly Subject<Dictionary<string, IOverlayElement>> changeOverlayElementsSubject = new Subject<Dictionary<string, IOverlayElement>>();
        /// <summary>
        /// Set when the status is Playing and cleared on Stopping; while it is null, no-action
        /// clicks are dropped.
        /// </summary>
        private Core.ITourObject tourObject;
        public OverlayInteractor(IOverlayController overlayController, DollhouseUseCase dollhouseUseCase, SettingsUseCase settingsUseCase, ExecuteActionUseCase executeActionUseCase, GetLaunchedTour getLaunchedTour)
        {
            this.overlayController = overlayController;
            this.dollhouseUseCase = dollhouseUseCase;
            this.settingsUseCase = settingsUseCase;
            this.executeActionUseCase = executeActionUseCase;
            getLaunchedTour
                .Observe().Subscribe(status =>
                {
                    if (status is TourLaunchStatus.Playing playing)
                        this.tourObject = playing.TourObject;
                    if (status is TourLaunchStatus.Stopping)
                        this.tourObject = null;
                });
        }

        public IObservable<Unit> ChangedSettingsAsObservable()
        {
            return this.settingsUseCase.ChangedSettingsAsObservable();
        }

        public IObservable<Dictionary<string, Core.TourModules.OverlayModule.Overlay>> OverlaysAsObservable()
        {
            return this.overlayController.OverlaysAsObservable();
        }

        public IObservable<bool> ShowAsObservable()
        {
            return this.dollhouseUseCase.IsInDollhouseAsObservable().Select(value => !value);
        }

        public void ResetOverlays()
        {
            // Resets by handing null to the controller's ChangeOverlay.
            this.overlayController.ChangeOverlay(null);
        }

        public void ExecuteAction(string[] index, Vector3 position)
        {
            this.executeActionUseCase.Execute(index, position);
        }

        public void ClickNoAction(Vector3 position)
        {
            // With no playing tour the null-conditional call skips the click without error.
            this.tourObject?.RawPoint.OnNext(position);
        }

        public IObservable<Dictionary<string, IOverlayElement>> ChangeOverlayElementsAsObservable()
        {
            return changeOverlayElementsSubject;
        }

        public void ChangeOverlayElements(Dictionary<string, IOverlayElement> elements)
        {
            // A UniRx Subject delivers only to current subscribers; a dictionary sent before
            // anyone subscribes is not replayed.
            this.changeOverlayElementsSubject.OnNext(elements);
        }
    }
}
