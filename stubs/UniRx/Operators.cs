// Stand-in for UniRx (UniRx.Operators base classes), handing on to System.Reactive's current-thread scheduler.
using System;
using System.Reactive.Concurrency;
using System.Threading;

namespace UniRx.Operators
{
    public abstract class OperatorObservableBase<T> : IOptimizedObservable<T>
    {
        private readonly bool isRequiredSubscribeOnCurrentThread;

        protected OperatorObservableBase(bool isRequiredSubscribeOnCurrentThread) =>
            this.isRequiredSubscribeOnCurrentThread = isRequiredSubscribeOnCurrentThread;

        public bool IsRequiredSubscribeOnCurrentThread() => isRequiredSubscribeOnCurrentThread;

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var subscription = new SingleAssignmentDisposable();
            if (isRequiredSubscribeOnCurrentThread && CurrentThreadScheduler.IsScheduleRequired)
            {
                CurrentThreadScheduler.Instance.Schedule(() => subscription.Disposable = SubscribeCore(observer, subscription));
            }
            else
            {
                subscription.Disposable = SubscribeCore(observer, subscription);
            }
            return subscription;
        }

        protected abstract IDisposable SubscribeCore(IObserver<T> observer, IDisposable cancel);
    }

    public abstract class OperatorObserverBase<TSource, TResult> : IDisposable, IObserver<TSource>
    {
        protected internal volatile IObserver<TResult> observer;
        private IDisposable cancel;

        protected OperatorObserverBase(IObserver<TResult> observer, IDisposable cancel)
        {
            this.observer = observer;
            this.cancel = cancel;
        }

        public abstract void OnNext(TSource value);
        public abstract void OnError(Exception error);
        public abstract void OnCompleted();

        public void Dispose()
        {
            observer = EmptyObserver.Instance;
            Interlocked.Exchange(ref cancel, null)?.Dispose();
        }

        private sealed class EmptyObserver : IObserver<TResult>
        {
            public static readonly EmptyObserver Instance = new EmptyObserver();

            public void OnNext(TResult value)
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}

namespace UniRx
{
    public static class OptimizedObservableExtensions
    {
        public static bool IsRequiredSubscribeOnCurrentThread<T>(this IObservable<T> source) =>
            !(source is IOptimizedObservable<T> optimized) || optimized.IsRequiredSubscribeOnCurrentThread();
    }
}
