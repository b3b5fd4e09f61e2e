namespace SharedGateways.TourLaunch
{
    using System;
    using System.Threading;
    using global::Core;
    using global::Core.TourBuilder;
    using global::Core.TourModules;
    using Cysharp.Threading.Tasks;
    using UniRx;

    /// <summary>
    /// Forwards every point move, immediate or not, to one stream, which gives a late subscriber the
    /// current point first; it owns no resources to release.
    /// </summary>
    public class PointHandlerModule : IMoveToPointModule
    {
        private readonly ReplaySubject<TourPoint> pointSubject = new ReplaySubject<TourPoint>(1);

        public IObservable<TourPoint> AsObservable() => pointSubject;

        public UniTask OnMoveToPoint(TourPoint point,
            CancellationToken cancellationToken = default)
        {
            pointSubject.OnNext(point);
            return UniTask.CompletedTask;
        }

        public void Dispose()
        {
        }

        public void Bind(ITourComposition composition)
        {
        }

        public UniTask OnMoveToPointImmediately(TourPoint point,
            CancellationToken cancellationToken = new CancellationToken())
        {
            pointSubject.OnNext(point);
            return UniTask.CompletedTask;
        }
    }
}
