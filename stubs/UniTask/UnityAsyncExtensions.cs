// Stand-in for UniTask's Unity awaiting over Task: engine async operations complete when their `completed` event fires.
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Cysharp.Threading.Tasks
{
    public static class UnityAsyncExtensions
    {
        public static UniTask.Awaiter GetAwaiter(this AsyncOperation operation)
        {
            var source = new TaskCompletionSource();
            operation.completed += _ => source.TrySetResult();
            return new UniTask(source.Task).GetAwaiter();
        }

        /// <summary>Awaits to the request and never throws: callers read isHttpError/isNetworkError themselves.</summary>
        public static UniTask<UnityWebRequest>.Awaiter GetAwaiter(this UnityWebRequestAsyncOperation operation)
        {
            var source = new TaskCompletionSource<UnityWebRequest>();
            operation.completed += _ => source.TrySetResult(operation.webRequest);
            return new UniTask<UnityWebRequest>(source.Task).GetAwaiter();
        }
    }
}
