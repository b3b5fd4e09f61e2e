/*
 * Overlay interactor that streams overlays keyed by string, visibility flags, settings-change
 * signals and element dictionaries keyed by string. ChangeOverlayElements takes a dictionary of
 * the same shape as the element stream. ExecuteAction takes a string array of indices with a
 * position, ClickNoAction takes only a position, and ResetOverlays takes no arguments.
 */
using System;
using System.Collections.Generic;
using Core.TourModules.OverlayModule;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Overlay
{
    public interface IOverlayInteractor : IInteractor
    {
        IObservable<Dictionary<string, Core.TourModules.OverlayModule.Overlay>> OverlaysAsObservable();
        IObservable<bool> ShowAsObservable();
        IObservable<Unit> ChangedSettingsAsObservable();
        IObservable<Dictionary<string, IOverlayElement>> ChangeOverlayElementsAsObservable();

        void ResetOverlays();
        void ExecuteAction(string[] index, Vector3 position);
        void ClickNoAction(Vector3 position);
        void ChangeOverlayElements(Dictionary<string, IOverlayElement> elements);
    }
}
