// Stand-in for UniRx (frame and time operators), handing on to System.Reactive with a scheduler on the engine loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        public static IObservable<long> EveryUpdate() => Rx.Create<long>(observer =>
        {
            var startFrame = Time.frameCount;
            var count = 0L;
            return MainThreadScheduler.EveryFrame(() =>
            {
                if (Time.frameCount > startFrame) observer.OnNext(count++);
            });
        });

        public static IObservable<Unit> NextFrame() => Rx.Create<Unit>(observer =>
        {
            var cancel = new SingleAssignmentDisposable();
            EngineLoop.Post(() =>
            {
                if (cancel.IsDisposed) return;
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            });
            return cancel;
        });

        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, MainThreadScheduler.Instance);
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Delay(source, dueTime, MainThreadScheduler.Instance);
        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Throttle(source, dueTime, MainThreadScheduler.Instance);
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) => Rx.ObserveOn(source, MainThreadScheduler.Instance);
    }

    public static class ObserveExtensions
    {
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source,
            Func<TSource, TProperty> propertySelector) where TSource : class => Rx.Create<TProperty>(observer =>
        {
            if (IsGone(source))
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            var comparer = EqualityComparer<TProperty>.Default;
            var previous = propertySelector(source);
            observer.OnNext(previous);
            IDisposable frames = null;
            frames = MainThreadScheduler.EveryFrame(() =>
            {
                if (IsGone(source))
                {
                    frames?.Dispose();
                    observer.OnCompleted();
                    return;
                }
                var current = propertySelector(source);
                if (comparer.Equals(previous, current)) return;
                previous = current;
                observer.OnNext(current);
            });
            return frames;
        });

        private static bool IsGone(object source) => source == null || source is UnityEngine.Object o && o == null;
    }

    internal sealed class MainThreadScheduler : IScheduler
    {
        public static readonly MainThreadScheduler Instance = new MainThreadScheduler();

        private static readonly DateTimeOffset Origin = DateTimeOffset.UtcNow;
        private readonly List<(float due, int frame, Action run)> pending = new List<(float, int, Action)>();

        private MainThreadScheduler() => EngineLoop.Update += RunDue;

        /// <summary>
        /// Now is the start-up wall clock plus the scaled Time.time, so it does not advance while
        /// Time.timeScale is 0. In UniRx the main-thread scheduler reports the wall-clock
        /// Scheduler.Now.
        /// </summary>
        public DateTimeOffset Now => Origin.AddSeconds(Time.time);

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, TimeSpan.Zero, action);

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, dueTime - Now, action);

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var cancel = new SingleAssignmentDisposable();
            void Run()
            {
                if (!cancel.IsDisposed) cancel.Disposable = action(this, state);
            }
            if (dueTime <= TimeSpan.Zero)
            {
                EngineLoop.Post(Run);
            }
            else
            {
                lock (pending) pending.Add((Time.time + (float)dueTime.TotalSeconds, Time.frameCount, Run));
            }
            return cancel;
        }

        public static IDisposable EveryFrame(Action tick)
        {
            var active = true;
            Action guarded = () =>
            {
                if (active) Guard(tick);
            };
            EngineLoop.Update += guarded;
            return Disposable.Create(() =>
            {
                active = false;
                EngineLoop.Update -= guarded;
            });
        }

        private void RunDue()
        {
            List<(float due, int frame, Action run)> due;
            var frame = Time.frameCount;
            var time = Time.time;
            lock (pending)
            {
                if (pending.Count == 0) return;
                due = pending.Where(p => p.frame < frame && p.due <= time).OrderBy(p => p.due).ToList();
                pending.RemoveAll(p => p.frame < frame && p.due <= time);
            }
            foreach (var item in due) Guard(item.run);
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
