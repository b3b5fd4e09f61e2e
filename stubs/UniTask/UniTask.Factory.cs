// Stand-in for UniTask's static factory over Task: frame waits and delays complete on the engine loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public readonly partial struct UniTask
    {
        public static UniTask CompletedTask => default;

        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(Task.FromResult(value));

        /// <summary>Resumes at the start of the next engine frame.</summary>
        public static UniTask Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update)
        {
            var source = new TaskCompletionSource();
            EngineLoop.Post(() => source.TrySetResult());
            return new UniTask(source.Task);
        }

        /// <summary>Resumes after the LateUpdate of the running frame, or of the next one between frames.</summary>
        public static UniTask WaitForEndOfFrame()
        {
            var source = new TaskCompletionSource();
            Action handler = null;
            handler = () =>
            {
                EngineLoop.LateUpdate -= handler;
                source.TrySetResult();
            };
            EngineLoop.LateUpdate += handler;
            return new UniTask(source.Task);
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            return Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);
        }

        /// <summary>Waits real time, then completes (or cancels) on the engine loop.</summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            var source = new TaskCompletionSource();
            var wait = delayTimeSpan > TimeSpan.Zero ? delayTimeSpan : TimeSpan.Zero;
            // ignoreTimeScale and delayTiming are ignored: this waits wall-clock time through
            // Task.Delay. UniTask counts frame delta time instead (scaled unless ignoreTimeScale),
            // so here the deltaTime passed to RunFrame does not shorten the wait.
            Task.Delay(wait, cancellationToken).ContinueWith(delay => EngineLoop.Post(() =>
            {
                if (delay.IsCanceled) source.TrySetCanceled(cancellationToken);
                else source.TrySetResult();
            }), TaskScheduler.Default);
            return new UniTask(source.Task);
        }

        public static UniTask WhenAll(params UniTask[] tasks) => WhenAll((IEnumerable<UniTask>) tasks);

        public static UniTask WhenAll(IEnumerable<UniTask> tasks) =>
            new UniTask(Task.WhenAll(tasks.Select(t => t.Task).ToArray()));

        public static UniTask<T[]> WhenAll<T>(params UniTask<T>[] tasks) => WhenAll((IEnumerable<UniTask<T>>) tasks);

        public static UniTask<T[]> WhenAll<T>(IEnumerable<UniTask<T>> tasks) =>
            new UniTask<T[]>(Task.WhenAll(tasks.Select(t => t.Task).ToArray()));
    }
}
