// Stand-in for UniTask's awaiting of engine coroutines over Task: completes when the coroutine ends (finished, stopped or its owner destroyed).
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class CoroutineAwaitExtensions
    {
        public static UniTask.Awaiter GetAwaiter(this Coroutine coroutine)
        {
            if (coroutine == null) return UniTask.CompletedTask.GetAwaiter();
            var source = new TaskCompletionSource();
            coroutine.WhenDone(() => source.TrySetResult());
            return new UniTask(source.Task).GetAwaiter();
        }
    }
}
