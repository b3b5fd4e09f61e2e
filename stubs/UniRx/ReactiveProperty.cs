// Stand-in for UniRx (reactive properties), handing on to System.Reactive for the notifications.
using System;
using System.Collections.Generic;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx
{
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
        bool HasValue { get; }
    }

    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        new T Value { get; set; }
    }

    public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable, IOptimizedObservable<T>
    {
        private readonly object gate = new object();
        private readonly RxSubjects.Subject<T> publisher = new RxSubjects.Subject<T>();
        private readonly bool distinctUntilChanged = true;
        private IDisposable sourceConnection;
        private T value;
        private bool hasValue;
        private Exception error;
        private bool isStopped;
        private bool isDisposed;

        public ReactiveProperty() : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
            hasValue = true;
        }

        public ReactiveProperty(IObservable<T> source) : this(source, true)
        {
        }

        internal ReactiveProperty(IObservable<T> source, bool distinctUntilChanged)
        {
            this.distinctUntilChanged = distinctUntilChanged;
            sourceConnection = System.ObservableExtensions.Subscribe(source, SetValue, OnSourceError, OnSourceCompleted);
        }

        public bool HasValue => hasValue;

        public T Value
        {
            get => value;
            set => SetValue(value);
        }

        private void SetValue(T newValue)
        {
            lock (gate)
            {
                // Dispose also sets isStopped, so after Dispose this stub neither stores nor
                // publishes a new value. UniRx's ReactiveProperty, by contrast, still stores a
                // differing value after Dispose and only skips the notification.
                if (isStopped || hasValue && distinctUntilChanged && EqualityComparer<T>.Default.Equals(value, newValue)) return;
                value = newValue;
                hasValue = true;
            }
            publisher.OnNext(newValue);
        }

        private void OnSourceError(Exception e)
        {
            lock (gate)
            {
                if (isStopped) return;
                error = e;
                isStopped = true;
            }
            publisher.OnError(e);
        }

        private void OnSourceCompleted()
        {
            lock (gate)
            {
                if (isStopped) return;
                isStopped = true;
            }
            publisher.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            bool stopped, publish;
            T current;
            IDisposable subscription = null;
            lock (gate)
            {
                stopped = isStopped || isDisposed;
                publish = hasValue && !isDisposed;
                current = value;
                if (!stopped) subscription = publisher.Subscribe(observer);
            }
            if (publish) observer.OnNext(current);
            if (!stopped) return subscription;
            if (error != null) observer.OnError(error);
            else observer.OnCompleted();
            return Disposable.Empty;
        }

        public void Dispose()
        {
            lock (gate)
            {
                if (isDisposed) return;
                isDisposed = true;
            }
            sourceConnection?.Dispose();
            if (!isStopped) publisher.OnCompleted();
            isStopped = true;
            publisher.Dispose();
        }

        public bool IsRequiredSubscribeOnCurrentThread() => false;

        public override string ToString() => value == null ? "(null)" : value.ToString();
    }

    public class ReadOnlyReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable, IOptimizedObservable<T>
    {
        private readonly ReactiveProperty<T> inner;

        public ReadOnlyReactiveProperty(IObservable<T> source) : this(source, true)
        {
        }

        public ReadOnlyReactiveProperty(IObservable<T> source, bool distinctUntilChanged) =>
            inner = new ReactiveProperty<T>(source, distinctUntilChanged);

        public T Value => inner.Value;
        public bool HasValue => inner.HasValue;

        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
        public bool IsRequiredSubscribeOnCurrentThread() => false;
        public override string ToString() => inner.ToString();
    }

    public static class ReactivePropertyExtensions
    {
        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source) => new ReactiveProperty<T>(source);

        public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source) =>
            new ReadOnlyReactiveProperty<T>(source);

        public static ReadOnlyReactiveProperty<T> ToSequentialReadOnlyReactiveProperty<T>(this IObservable<T> source) =>
            new ReadOnlyReactiveProperty<T>(source, false);
    }
}
