/*
 * Streams boolean values for whether the view is in dollhouse mode.
 */
using System;
using UiKit.Base;

namespace UiKit.Dollhouse
{
    public interface IDollhouseInteractor : IInteractor
    {
        IObservable<bool> IsInDollhouseAsObservable();
    }
}
