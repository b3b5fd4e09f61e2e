/*
 * Streams Toast values to subscribers.
 */
using System;
using UiKit.Base;

namespace UiKit.Toast
{
    public interface IToastInteractor: IInteractor
    {
        IObservable<Toast> Observe();
    }
}
