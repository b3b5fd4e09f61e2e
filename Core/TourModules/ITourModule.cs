using System;
using System.Threading;
using Core.TourBuilder;
using Cysharp.Threading.Tasks;

namespace Core.TourModules
{
    /// <summary>
    /// A part of a tour: bound to it once registered, disposed when the tour stops.
    /// </summary>
    public interface ITourModule : IDisposable
    {
        void Bind(ITourComposition composition);
    }

    /// <summary>
    /// Told of each move once the tour has made the point current.
    /// </summary>
    public interface IMoveToPointModule : ITourModule
    {
        UniTask OnMoveToPoint(TourPoint point, CancellationToken cancellationToken = default);
        UniTask OnMoveToPointImmediately(TourPoint point, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Holds each move up until it is ready for it, e.g. until the point's files are loaded.
    /// </summary>
    public interface IInterruptorModule : ITourModule
    {
        UniTask GetInterruption(TourPoint point, CancellationToken cancellationToken);
    }
}
