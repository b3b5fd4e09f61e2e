// Stand-in for UniRx (Observable factories and operators), handing on to System.Reactive.Linq.
using System;
using System.Collections.Generic;
using System.Linq;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<T> Return<T>(T value) => Rx.Return(value);
        public static IObservable<T> Never<T>() => Rx.Never<T>();
        public static IObservable<T> Empty<T>() => Rx.Empty<T>();
        public static IObservable<T> Throw<T>(Exception error) => Rx.Throw<T>(error);

        public static IObservable<T> FromEvent<TDelegate, T>(Func<Action<T>, TDelegate> conversion,
            Action<TDelegate> addHandler, Action<TDelegate> removeHandler) =>
            Rx.Create<T>(observer =>
            {
                var handler = conversion(observer.OnNext);
                addHandler(handler);
                return Disposable.Create(() => removeHandler(handler));
            });

        public static IObservable<T> ToObservable<T>(this IEnumerable<T> source) => Rx.ToObservable(source);
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) => Rx.AsObservable(source);

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector);
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);
        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);
        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);
        public static IObservable<T> Switch<T>(this IObservable<IObservable<T>> sources) => Rx.Switch(sources);
        public static IObservable<TR> OfType<T, TR>(this IObservable<T> source) => Rx.OfType<TR>(Rx.Select(source, x => (object)x));

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) => Rx.Merge(sources);
        public static IObservable<T> Merge<T>(this IEnumerable<IObservable<T>> sources) => Rx.Merge(sources);
        public static IObservable<T> Merge<T>(this IObservable<IObservable<T>> sources) => Rx.Merge(sources);
        public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds) =>
            Rx.Merge(seconds.Prepend(first));

        public static IObservable<IList<T>> CombineLatest<T>(params IObservable<T>[] sources) => Rx.CombineLatest(sources);
        public static IObservable<IList<T>> CombineLatest<T>(this IEnumerable<IObservable<T>> sources) => Rx.CombineLatest(sources);
        public static IObservable<TR> CombineLatest<TLeft, TRight, TR>(this IObservable<TLeft> left, IObservable<TRight> right,
            Func<TLeft, TRight, TR> selector) => Rx.CombineLatest(left, right, selector);
        public static IObservable<TR> WithLatestFrom<TLeft, TRight, TR>(this IObservable<TLeft> left, IObservable<TRight> right,
            Func<TLeft, TRight, TR> selector) => Rx.WithLatestFrom(left, right, selector);
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source) => System.ObservableExtensions.Subscribe(source);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            System.ObservableExtensions.Subscribe(source, onNext);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
            System.ObservableExtensions.Subscribe(source, onNext, onError);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) =>
            System.ObservableExtensions.Subscribe(source, onNext, onCompleted);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError,
            Action onCompleted) => System.ObservableExtensions.Subscribe(source, onNext, onError, onCompleted);
    }
}
