// Stand-in for UniTask's async method builders over Task: they hand on to the BCL task builders; a failure that
// nobody awaits is logged.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public struct AsyncUniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder inner;

        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { inner = AsyncTaskMethodBuilder.Create() };

        public UniTask Task => new UniTask(inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine)
            where TStateMachine : IAsyncStateMachine => inner.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);

        public void SetResult() => inner.SetResult();

        public void SetException(Exception exception)
        {
            inner.SetException(exception);
            UnobservedExceptions.Watch(inner.Task, exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine => inner.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine => inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> inner;

        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { inner = AsyncTaskMethodBuilder<T>.Create() };

        public UniTask<T> Task => new UniTask<T>(inner.Task);

        public void Start<TStateMachine>(ref TStateMachine stateMachine)
            where TStateMachine : IAsyncStateMachine => inner.Start(ref stateMachine);

        public void SetStateMachine(IAsyncStateMachine stateMachine) => inner.SetStateMachine(stateMachine);

        public void SetResult(T result) => inner.SetResult(result);

        public void SetException(Exception exception)
        {
            inner.SetException(exception);
            UnobservedExceptions.Watch(inner.Task, exception);
        }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion
            where TStateMachine : IAsyncStateMachine => inner.AwaitOnCompleted(ref awaiter, ref stateMachine);

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion
            where TStateMachine : IAsyncStateMachine => inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    /// <summary>
    /// A task that fails and is not awaited by the next frame has its exception logged, as the library
    /// reports unobserved exceptions; cancellations are not reported.
    /// </summary>
    internal static class UnobservedExceptions
    {
        private static readonly ConditionalWeakTable<Task, object> Observed = new ConditionalWeakTable<Task, object>();

        public static T Observe<T>(T task) where T : Task
        {
            Observed.AddOrUpdate(task, null);
            return task;
        }

        public static void Watch(Task task, Exception exception)
        {
            if (exception is OperationCanceledException) return;
            EngineLoop.Post(() =>
            {
                // A fault counts as observed once UniTask.Task was read for this task (by
                // GetAwaiter, WhenAll or ToObservable) before the posted check runs, even if it is
                // never awaited. If no frame runs afterwards, nothing is logged. UniTask itself
                // reports an unawaited fault only when its promise is collected.
                if (!Observed.TryGetValue(task, out _)) Debug.LogException(exception);
            });
        }
    }
}
