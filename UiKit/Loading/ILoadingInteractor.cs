/*
 * Streams boolean interruption signals to loading observers.
 */
using System;
using UiKit.Base;

namespace UiKit.Loading
{
    public interface ILoadingInteractor: IInteractor
    {
        IObservable<bool> InterruptionObservable();
    }
}
