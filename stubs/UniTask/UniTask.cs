// Stand-in for UniTask over Task: an awaitable struct wrapping a Task; `async UniTask` methods build it.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly partial struct UniTask
    {
        /// <summary>
        /// Because it wraps a Task, this UniTask can be awaited any number of times, unlike the
        /// library's, which is meant to be awaited once.
        /// </summary>
        private readonly Task task;

        public UniTask(Task task)
        {
            this.task = task;
        }

        internal Task Task => task == null ? Task.CompletedTask : UnobservedExceptions.Observe(task);

        public Awaiter GetAwaiter() => new Awaiter(Task);

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            private readonly TaskAwaiter awaiter;

            internal Awaiter(Task task)
            {
                awaiter = task.GetAwaiter();
            }

            public bool IsCompleted => awaiter.IsCompleted;

            public void GetResult() => awaiter.GetResult();

            public void OnCompleted(Action continuation) => awaiter.OnCompleted(continuation);

            public void UnsafeOnCompleted(Action continuation) => awaiter.UnsafeOnCompleted(continuation);
        }
    }
}
