/*
 * Forces garbage collection as a tour interruption step and again on disposal, and binds to
 * nothing in the composition.
 */
using System.Threading;
using Core;
using Core.TourBuilder;
using Core.TourModules;
using Cysharp.Threading.Tasks;
using Domain.Entities;
using UnityEngine;

namespace Gateways
{
    public class GarbageCollectionModule : IInterruptorModule
    {
        public void Dispose()
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        public void Bind(ITourComposition composition)
        {
        }

        /// <summary>
        /// The collection is followed by a yield, a finalizer wait, another yield and a second
        /// collection, so objects freed by finalizers are reclaimed too.
        /// </summary>
        public async UniTask GetInterruption(TourPoint point, CancellationToken cancellationToken)
        {
            System.GC.Collect();
            await UniTask.Yield(PlayerLoopTiming.Update);

            System.GC.WaitForPendingFinalizers();
            await UniTask.Yield(PlayerLoopTiming.Update);
            System.GC.Collect();
        }
    }
}
