// Stand-in for UniTask's PlayerLoopTiming over Task: the engine stand-in has one loop, so the timing only names the wait.
namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        Update
    }
}
