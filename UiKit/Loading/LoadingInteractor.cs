/*
 * Exposes the injected notifier's stream of flags; the loading presenter reads true as the start
 * of an interruption and false as its end.
 */
using System;
using Domain.Contracts.Legacy;
using UiKit.Base;

namespace UiKit.Loading
{
    public class LoadingInteractor : ILoadingInteractor
    {
        private readonly IInterruptionNotificator interruptionNotificator;

        public LoadingInteractor(IInterruptionNotificator interruptionNotificator)
        {
            this.interruptionNotificator = interruptionNotificator;
        }

        public IObservable<bool> InterruptionObservable()
        {
            return interruptionNotificator.InterruptionObservable;
        }
    }
}
