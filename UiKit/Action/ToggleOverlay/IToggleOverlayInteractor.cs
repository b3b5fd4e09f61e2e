/*
 * Exposes a stream of ActionToggleOverlay actions to subscribers.
 */
using Core.TourModules.ActionModule;
using System;
using UiKit.Base;

namespace UiKit.Action.ToggleOverlay
{
    public interface IToggleOverlayInteractor : IInteractor
    {
        IObservable<ActionToggleOverlay> ActionToggleAsObservable();
    }
}
