using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Core.Utils
{
    public static class Tween
    {
        /// <summary>
        /// Gives setter a value going from one to the other over the seconds, easing in and out
        /// (cubic), once a frame; the last value is to.
        /// </summary>
        public static async UniTask DoInOutCubicFloat(Action<float> setter, float from, float to, float duration,
            CancellationToken cancellationToken)
        {
            for (var elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
            {
                var t = elapsed / duration;
                var u = 2f - 2f * t;
                var eased = t < 0.5f ? 4f * t * t * t : 1f - u * u * u / 2f;
                setter(Mathf.LerpUnclamped(from, to, eased));
                await UniTask.Yield(PlayerLoopTiming.Update);
                cancellationToken.ThrowIfCancellationRequested();
            }
            setter(to);
        }
    }
}
