using System;
using Core.TourBuilder;
using Core.TourBuilder.Spectators;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// A playing tour: its modules by type, the point shown, and the moves asked of it. RawPoint is
    /// a click in the world, RawPoint2D one on the minimap, TargetPoint a point to go to, MoveTowards
    /// a step in a direction, TourPointImmediately a point to redraw at once; a move the tour refuses
    /// comes out of SkipTransactionObservable, one that fails out of ErrorObservable.
    /// </summary>
    public interface ITourObject
    {
        T GetModule<T>();
        bool TryGetModule<T>(out T module);
        IObserver<Vector3> RawPoint { get; }
        IObserver<IndirectPoint> RawPoint2D { get; }
        IObserver<TimePoint> TargetPoint { get; }
        IObserver<Vector3> MoveTowards { get; }
        IObserver<TourPoint> TourPointImmediately { get; }
        TourPoint CurrentTourPoint { get; }
        IObservable<TourPoint> SkipTransactionObservable { get; }
        IObservable<Exception> ErrorObservable { get; }
        Spectator RealSpectator { get; }
    }
}
