// Stand-in for UniTask's Linq namespace over Task: imported by the project but unused, so it holds only a placeholder.
namespace Cysharp.Threading.Tasks.Linq
{
    internal static class UniTaskLinqPlaceholder
    {
    }
}
