/*
 * Subscribes to an observable once in the constructor and keeps its most recent value. HasValue
 * tells a default T apart from a value actually received. Disposing ends the subscription, after
 * which Value no longer changes.
 */
using System;
using UniRx;

namespace TourPlayer.Tests.Gateways
{
    /// <summary>
    /// The last value a stream gave.
    /// </summary>
    internal sealed class Latest<T> : IDisposable
    {
        private readonly IDisposable subscription;

        public T Value { get; private set; }
        public bool HasValue { get; private set; }

        public Latest(IObservable<T> source)
        {
            subscription = source.Subscribe(value =>
            {
                Value = value;
                HasValue = true;
            });
        }

        public void Dispose() => subscription.Dispose();
    }
}
