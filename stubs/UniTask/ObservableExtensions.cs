// Stand-in for UniTask's observable bridges over Task: UniTask<T> to IObservable<T> and back.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskObservableExtensions
    {
        /// <summary>Emits the result then completes, or emits the error, to each subscriber.</summary>
        public static IObservable<T> ToObservable<T>(this UniTask<T> task) => new TaskObservable<T>(task.Task);

        /// <summary>Completes with the first value when useFirstValue, else with the last value on completion.</summary>
        public static UniTask<T> ToUniTask<T>(this IObservable<T> source, bool useFirstValue = false,
            CancellationToken cancellationToken = default)
        {
            var observer = new ToTaskObserver<T>(useFirstValue, cancellationToken);
            observer.Attach(source);
            return new UniTask<T>(observer.Task);
        }

        private sealed class TaskObservable<T> : IObservable<T>
        {
            private readonly Task<T> task;

            public TaskObservable(Task<T> task)
            {
                this.task = task;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                var subscription = new Subscription();
                var awaiter = task.GetAwaiter();
                if (awaiter.IsCompleted) Deliver(observer, subscription);
                else awaiter.OnCompleted(() => Deliver(observer, subscription));
                return subscription;
            }

            private void Deliver(IObserver<T> observer, Subscription subscription)
            {
                if (subscription.Disposed) return;
                T value;
                try
                {
                    value = task.GetAwaiter().GetResult();
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    return;
                }
                observer.OnNext(value);
                observer.OnCompleted();
            }
        }

        private sealed class Subscription : IDisposable
        {
            public volatile bool Disposed;

            public void Dispose() => Disposed = true;
        }

        private sealed class ToTaskObserver<T> : IObserver<T>
        {
            private readonly TaskCompletionSource<T> source = new TaskCompletionSource<T>();
            private readonly bool useFirstValue;
            private readonly CancellationToken cancellationToken;
            private CancellationTokenRegistration registration;
            private IDisposable subscription;
            private bool hasValue;
            private T last;

            public ToTaskObserver(bool useFirstValue, CancellationToken cancellationToken)
            {
                this.useFirstValue = useFirstValue;
                this.cancellationToken = cancellationToken;
            }

            public Task<T> Task => source.Task;

            public void Attach(IObservable<T> observable)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    source.TrySetCanceled(cancellationToken);
                    return;
                }
                registration = cancellationToken.Register(() => Finish(() => source.TrySetCanceled(cancellationToken)));
                var s = observable.Subscribe(this);
                lock (source)
                {
                    subscription = s;
                }
                if (source.Task.IsCompleted) s.Dispose();
            }

            public void OnNext(T value)
            {
                if (useFirstValue)
                {
                    Finish(() => source.TrySetResult(value));
                    return;
                }
                hasValue = true;
                last = value;
            }

            public void OnError(Exception error) => Finish(() => source.TrySetException(error));

            public void OnCompleted()
            {
                if (hasValue) Finish(() => source.TrySetResult(last));
                else Finish(() => source.TrySetException(new InvalidOperationException("The sequence completed without a value.")));
            }

            private void Finish(Func<bool> complete)
            {
                if (source.Task.IsCompleted) return;
                IDisposable s;
                lock (source)
                {
                    s = subscription;
                }
                registration.Dispose();
                s?.Dispose();
                complete();
            }
        }
    }
}
