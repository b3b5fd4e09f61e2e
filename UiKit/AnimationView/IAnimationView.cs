/*
 * Awaitable animation contract with a Finished flag and a FinishSame call taking a canvas-group
 * view.
 */
using Cysharp.Threading.Tasks;
using UiKit.Base;
using UnityEngine;

namespace UiKit.AnimationView
{
    public interface IAnimationView
    {
        UniTask Execute();
        void FinishSame(IHasCanvasGroup view);

        bool Finished { get; }
    }
}
