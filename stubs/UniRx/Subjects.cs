// Stand-in for UniRx (subjects), handing on to System.Reactive.Subjects.
using System;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx
{
    public interface ISubject<TSource, TResult> : IObserver<TSource>, IObservable<TResult>
    {
    }

    public interface ISubject<T> : ISubject<T, T>, IObserver<T>, IObservable<T>
    {
    }

    public interface IOptimizedObservable<T> : IObservable<T>
    {
        bool IsRequiredSubscribeOnCurrentThread();
    }

    public class Subject<T> : ISubject<T>, IDisposable, IOptimizedObservable<T>
    {
        private readonly RxSubjects.Subject<T> inner = new RxSubjects.Subject<T>();

        public bool HasObservers => inner.HasObservers;

        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
        public bool IsRequiredSubscribeOnCurrentThread() => false;
    }

    /// <summary>
    /// ReplaySubject is no IOptimizedObservable here, so IsRequiredSubscribeOnCurrentThread() gives
    /// true for it; UniRx's ReplaySubject gives false.
    /// </summary>
    public sealed class ReplaySubject<T> : ISubject<T>, IDisposable
    {
        private readonly RxSubjects.ReplaySubject<T> inner;

        public ReplaySubject(int bufferSize) => inner = new RxSubjects.ReplaySubject<T>(bufferSize);

        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
    }

    public sealed class BehaviorSubject<T> : ISubject<T>, IDisposable, IOptimizedObservable<T>
    {
        private readonly RxSubjects.BehaviorSubject<T> inner;

        public BehaviorSubject(T defaultValue) => inner = new RxSubjects.BehaviorSubject<T>(defaultValue);

        public T Value => inner.Value;
        public bool HasObservers => inner.HasObservers;

        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
        public void Dispose() => inner.Dispose();
        public bool IsRequiredSubscribeOnCurrentThread() => false;
    }
}
