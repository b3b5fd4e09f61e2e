using System;
using System.Collections.Generic;
using System.Threading;
using Core.TourBuilder;
using Cysharp.Threading.Tasks;
using UniRx;

namespace Core.TourModules.OverlayModule
{
    public interface IOverlayController
    {
        IObservable<Dictionary<string, Overlay>> OverlaysAsObservable();

        /// <summary>
        /// Publishes these overlays; null clears them.
        /// </summary>
        void ChangeOverlay(Dictionary<string, Overlay> overlays);
    }

    /// <summary>
    /// Publishes the overlays seen from the tour's current point, by key; one lives across tours,
    /// each tour registering it as a module, and clears them when the tour stops.
    /// </summary>
    public class OverlayController : IOverlayController, IMoveToPointModule
    {
        private readonly BehaviorSubject<Dictionary<string, Overlay>> overlays =
            new BehaviorSubject<Dictionary<string, Overlay>>(null);
        private ITourComposition composition;

        public IObservable<Dictionary<string, Overlay>> OverlaysAsObservable() => overlays;

        public void ChangeOverlay(Dictionary<string, Overlay> value)
        {
            overlays.OnNext(value ?? new Dictionary<string, Overlay>());
        }

        public void Bind(ITourComposition composition)
        {
            this.composition = composition;
        }

        public UniTask OnMoveToPoint(TourPoint point, CancellationToken cancellationToken = default)
        {
            ChangeOverlay(composition.Meta.Points[point.Id].Overlays);
            return UniTask.CompletedTask;
        }

        public UniTask OnMoveToPointImmediately(TourPoint point, CancellationToken cancellationToken = default) =>
            OnMoveToPoint(point, cancellationToken);

        public void Dispose()
        {
            composition = null;
            ChangeOverlay(null);
        }
    }
}
