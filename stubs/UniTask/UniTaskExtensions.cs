// Stand-in for UniTask's array awaiting over Task: an array of tasks (as async lambdas in a Select build) awaits as one WhenAll.
using System.Threading.Tasks;

namespace Cysharp.Threading.Tasks
{
    public static class UniTaskExtensions
    {
        public static UniTask<T[]>.Awaiter GetAwaiter<T>(this Task<T>[] tasks) => new UniTask<T[]>(Task.WhenAll(tasks)).GetAwaiter();
    }
}
