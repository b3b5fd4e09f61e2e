// Stand-in for UniTask<T> over Task<T>: an awaitable struct wrapping a Task<T>; `async UniTask<T>` methods build it.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        /// <summary>
        /// Because it wraps a Task&lt;T&gt;, this can be awaited repeatedly, unlike the library's
        /// UniTask&lt;T&gt;, which is meant to be awaited once.
        /// </summary>
        private readonly Task<T> task;

        public UniTask(Task<T> task)
        {
            this.task = task;
        }

        internal Task<T> Task => task == null ? System.Threading.Tasks.Task.FromResult(default(T)) : UnobservedExceptions.Observe(task);

        public Awaiter GetAwaiter() => new Awaiter(Task);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly TaskAwaiter<T> awaiter;

            internal Awaiter(Task<T> task)
            {
                awaiter = task.GetAwaiter();
            }

            public bool IsCompleted => awaiter.IsCompleted;

            public T GetResult() => awaiter.GetResult();

            public void OnCompleted(Action continuation) => awaiter.OnCompleted(continuation);

            public void UnsafeOnCompleted(Action continuation) => awaiter.UnsafeOnCompleted(continuation);
        }
    }
}
