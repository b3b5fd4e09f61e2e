/*
 * Exposes two separate streams, one of ActionSound values and one of ITourObject values.
 */
using Core;
using Core.TourModules.ActionModule;
using System;
using UiKit.Base;

namespace UiKit.Action.Sound
{
    public interface IActionSoundInteractor : IInteractor
    {
        IObservable<ActionSound> ActionSoundAsObservable();
        IObservable<ITourObject> TourObjectAsObservable();
    }
}
