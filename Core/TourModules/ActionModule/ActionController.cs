using System;
using System.Collections.Generic;
using System.Threading;
using Core.TourBuilder;
using Cysharp.Threading.Tasks;
using UniRx;

namespace Core.TourModules.ActionModule
{
    public interface IActionController
    {
        IObservable<Dictionary<string, Action>> ActionsAsObservable();
    }

    /// <summary>
    /// Publishes the actions the overlays of the tour's current point run, by key; one lives across
    /// tours, each tour registering it as a module, and clears them when the tour stops.
    /// </summary>
    public class ActionController : IActionController, IMoveToPointModule
    {
        private readonly BehaviorSubject<Dictionary<string, Action>> actions =
            new BehaviorSubject<Dictionary<string, Action>>(null);
        private ITourComposition composition;

        public IObservable<Dictionary<string, Action>> ActionsAsObservable() => actions;

        public void Bind(ITourComposition composition)
        {
            this.composition = composition;
        }

        public UniTask OnMoveToPoint(TourPoint point, CancellationToken cancellationToken = default)
        {
            actions.OnNext(composition.Meta.Points[point.Id].Actions);
            return UniTask.CompletedTask;
        }

        public UniTask OnMoveToPointImmediately(TourPoint point, CancellationToken cancellationToken = default) =>
            OnMoveToPoint(point, cancellationToken);

        public void Dispose()
        {
            composition = null;
            actions.OnNext(new Dictionary<string, Action>());
        }
    }
}
