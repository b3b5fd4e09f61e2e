/*
 * Exposes a stream of LaunchIntent values for launching a tour.
 */
using System;
using UiKit.Base;

namespace UiKit.Action
{
    public interface IActionTourInteractor : IInteractor
    {
        IObservable<LaunchIntent> LauchTourAsObservable();
    }
}
