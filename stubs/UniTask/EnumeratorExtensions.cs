// Stand-in for UniTask's IEnumerator bridge over Task: steps the enumerator once per engine frame, like a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class EnumeratorAsyncExtensions
    {
        /// <summary>Runs the first step now and the rest on later frames; cancelling stops it with OperationCanceledException.</summary>
        public static UniTask ToUniTask(this IEnumerator enumerator, CancellationToken cancellationToken = default)
        {
            var runner = new EnumeratorRunner(enumerator, cancellationToken);
            runner.Start();
            return new UniTask(runner.Task);
        }

        public static UniTask.Awaiter GetAwaiter(this IEnumerator enumerator) => enumerator.ToUniTask().GetAwaiter();

        /// <summary>A yielded null (or any other object) waits a frame; a nested IEnumerator runs in place; an AsyncOperation waits for completion.</summary>
        private sealed class EnumeratorRunner
        {
            private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            private readonly TaskCompletionSource source = new TaskCompletionSource();
            private readonly CancellationToken cancellationToken;
            private CancellationTokenRegistration registration;

            public EnumeratorRunner(IEnumerator enumerator, CancellationToken cancellationToken)
            {
                stack.Push(enumerator);
                this.cancellationToken = cancellationToken;
            }

            public Task Task => source.Task;

            public void Start()
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    source.TrySetCanceled(cancellationToken);
                    return;
                }
                registration = cancellationToken.Register(() => source.TrySetCanceled(cancellationToken));
                Step();
            }

            private void Step()
            {
                if (source.Task.IsCompleted) return;
                try
                {
                    while (stack.Count > 0)
                    {
                        var top = stack.Peek();
                        if (!top.MoveNext())
                        {
                            stack.Pop();
                            continue;
                        }
                        switch (top.Current)
                        {
                            case IEnumerator nested:
                                stack.Push(nested);
                                continue;
                            case AsyncOperation operation when operation.isDone:
                                continue;
                            case AsyncOperation operation:
                                operation.completed += _ => Step();
                                return;
                            // A yielded WaitForSeconds also lands here and waits a single frame,
                            // whereas UniTask waits out its seconds.
                            default:
                                EngineLoop.Post(Step);
                                return;
                        }
                    }
                    registration.Dispose();
                    source.TrySetResult();
                }
                catch (Exception e)
                {
                    registration.Dispose();
                    source.TrySetException(e);
                }
            }
        }
    }
}
