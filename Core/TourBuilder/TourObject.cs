/*
 * Turns clicks, steps and point requests arriving on its subjects into moves and runs each move
 * through its modules. The constructor puts a tour object and a spectator under the root, copies
 * the meta's points by id and subscribes one handler per input subject. Each handler either
 * reports the current point on skipped or passes a Move to Request. Request keeps only the newest
 * pending move, and RunPending drains moves one at a time through Run. Run sets CurrentTourPoint,
 * MoveSeconds and MoveRotation, which the modules read through ITourComposition. The handlers read
 * CurrentTourPoint, so Start has to complete before any input arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core.TourBuilder.Spectators;
using Core.TourModules;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core.TourBuilder
{
    /// <summary>
    /// A tour being played: its objects under the root, its modules in the order they were added,
    /// and the moves between its points. A move runs GetInterruption of every module, then
    /// OnMoveToPoint (or OnMoveToPointImmediately) of every module, in that order; one move runs at
    /// a time and, of those asked for meanwhile, only the latest follows. A world click goes to the
    /// point of the current floor nearest it, unless that is the current point or farther from it
    /// than the reach; a minimap click to the point of that floor nearest it; a step to the nearest
    /// point of the current floor within 45° of its direction.
    /// </summary>
    public class TourObject : ITourObject, ITourComposition, IDisposable
    {
        private const float DefaultMoveSeconds = 1f;
        /// <summary>
        /// About 0.707: a point whose flattened direction has a dot product with the heading at or
        /// above this lies within 45° on either side.
        /// </summary>
        private static readonly float StepCosine = Mathf.Cos(45f * Mathf.Deg2Rad);

        private readonly GameObject gameObject;
        private readonly float reach;
        /// <summary>
        /// Built once, keyed by meta id. The lookups by id go through it, so a TourPoint handed in
        /// from outside is replaced by this tour's own instance, and the == comparisons below hold.
        /// </summary>
        private readonly Dictionary<int, TourPoint> points;
        private readonly List<ITourModule> modules = new List<ITourModule>();
        private readonly Subject<Vector3> rawPoint = new Subject<Vector3>();
        private readonly Subject<IndirectPoint> rawPoint2D = new Subject<IndirectPoint>();
        private readonly Subject<TimePoint> targetPoint = new Subject<TimePoint>();
        private readonly Subject<Vector3> moveTowards = new Subject<Vector3>();
        private readonly Subject<TourPoint> immediately = new Subject<TourPoint>();
        private readonly Subject<TourPoint> skipped = new Subject<TourPoint>();
        private readonly Subject<Exception> errors = new Subject<Exception>();
        /// <summary>
        /// Raised around the interruptors of every move, including the start.
        /// </summary>
        private readonly Subject<bool> interruption = new Subject<bool>();
        private readonly CompositeDisposable subscriptions = new CompositeDisposable();
        /// <summary>
        /// Its token goes to every module call, and cancelling it in Dispose ends the move that is
        /// running.
        /// </summary>
        private readonly CancellationTokenSource lifetime = new CancellationTokenSource();
        /// <summary>
        /// The newest move asked for that has not started; a later request overwrites it.
        /// </summary>
        private Move pending;
        /// <summary>
        /// True while the loop in RunPending runs, so a Request made during a move only sets
        /// pending.
        /// </summary>
        private bool moving;

        /// <summary>
        /// reach: how far a world click may take the spectator; 0 refuses them all.
        /// </summary>
        public TourObject(TourMetaData meta, Transform root, float reach)
        {
            Meta = meta;
            this.reach = reach;
            gameObject = new GameObject("Tour");
            gameObject.transform.SetParent(root, false);
            // The spectator sits under the tour object, so destroying that object in Dispose
            // removes the spectator too.
            RealSpectator = new GameObject("Spectator").AddComponent<Spectator>();
            RealSpectator.transform.SetParent(gameObject.transform, false);
            points = meta.Points.Values.ToDictionary(
                point => point.Id,
                point => new TourPoint(point.Id, point.Position, point.FloorId, point.Title));

            // Disposed first in Dispose, so no input reaches the handlers after that.
            rawPoint.Subscribe(OnRawPoint).AddTo(subscriptions);
            rawPoint2D.Subscribe(OnRawPoint2D).AddTo(subscriptions);
            targetPoint.Subscribe(OnTargetPoint).AddTo(subscriptions);
            moveTowards.Subscribe(OnMoveTowards).AddTo(subscriptions);
            immediately.Subscribe(OnTourPointImmediately).AddTo(subscriptions);
        }

        public TourMetaData Meta { get; }
        public Transform Root => gameObject.transform;
        public Spectator RealSpectator { get; }
        public TourPoint CurrentTourPoint { get; private set; }
        public float MoveSeconds { get; private set; }
        public Quaternion? MoveRotation { get; private set; }
        public IObserver<Vector3> RawPoint => rawPoint;
        public IObserver<IndirectPoint> RawPoint2D => rawPoint2D;
        public IObserver<TimePoint> TargetPoint => targetPoint;
        public IObserver<Vector3> MoveTowards => moveTowards;
        public IObserver<TourPoint> TourPointImmediately => immediately;
        public IObservable<TourPoint> SkipTransactionObservable => skipped;
        public IObservable<Exception> ErrorObservable => errors;

        /// <summary>
        /// True while a move is held up by the modules' interruptions, false once it goes on.
        /// </summary>
        public IObservable<bool> InterruptionObservable => interruption;

        /// <summary>
        /// The first module assignable to T, in the order of adding, or the default when there is
        /// none.
        /// </summary>
        public T GetModule<T>() => modules.OfType<T>().FirstOrDefault();

        public bool TryGetModule<T>(out T module)
        {
            module = GetModule<T>();
            return module != null;
        }

        public void AddModule(ITourModule module)
        {
            modules.Add(module);
            // During Bind, GetModule finds only this module and the ones added before it.
            module.Bind(this);
        }

        /// <summary>
        /// Shows the start point at once: the one given, else the meta's looking ahead.
        /// </summary>
        public UniTask Start(IStartPoint startPoint)
        {
            // The order of the cases matters: a SkyboxPoint whose id the tour has is taken first,
            // and one with an unknown id falls through to the third case and the meta's start
            // point.
            switch (startPoint)
            {
                case SkyboxPoint skybox when points.TryGetValue(skybox.Skybox, out var point):
                    // Start calls Run directly, not Request, so the returned task completes only
                    // when every module is done, and a failure reaches the caller.
                    return Run(new Move(point, 0f, skybox.Rotation, true));
                case StartPointKeepPosition keep:
                    // This takes the nearest by 3D distance over every floor; on a tour with no
                    // points, First throws.
                    var nearest = points.Values.OrderBy(p => (p.Position - keep.Position).sqrMagnitude).First();
                    return Run(new Move(nearest, 0f, keep.Rotation, true));
                case SkyboxPoint skybox:
                    return Run(new Move(points[Meta.StartTourPointId], 0f, skybox.Rotation, true));
                default:
                    return Run(new Move(points[Meta.StartTourPointId], 0f, Quaternion.identity, true));
            }
        }

        public void Dispose()
        {
            // Cancelling first makes module calls in progress see the token; RunPending then
            // swallows the resulting OperationCanceledException and its loop stops.
            lifetime.Cancel();
            subscriptions.Dispose();
            // Modules are disposed in the reverse of the order they were added.
            for (var i = modules.Count - 1; i >= 0; i--)
                modules[i].Dispose();
            modules.Clear();
            Object.Destroy(gameObject);
            // Only the output subjects are completed; the input subjects are left as they are.
            skipped.OnCompleted();
            errors.OnCompleted();
            interruption.OnCompleted();
        }

        private void OnRawPoint(Vector3 position)
        {
            // The nearest point is searched by plan distance among the points of the current
            // floor, which include the current point, so target is never null here. With reach 3,
            // a point 4 units away on the plan is refused, and with reach 0 every other point is
            // refused.
            var target = Nearest(OnFloor(CurrentTourPoint.Floor), position);
            if (target == CurrentTourPoint || Flat(target.Position - CurrentTourPoint.Position).magnitude > reach)
                skipped.OnNext(CurrentTourPoint);
            else
                Request(new Move(target, DefaultMoveSeconds, null, false));
        }

        private void OnRawPoint2D(IndirectPoint point)
        {
            // Minimap x and y become world x and z; the height is dropped by Flat. The target is
            // null when that floor has no points.
            var target = Nearest(OnFloor(point.floorId), new Vector3(point.position.x, 0f, point.position.y));
            if (target == null || target == CurrentTourPoint)
                skipped.OnNext(CurrentTourPoint);
            else
                Request(new Move(target, DefaultMoveSeconds, null, false));
        }

        private void OnMoveTowards(Vector3 direction)
        {
            var from = CurrentTourPoint.Position;
            // A zero or vertical direction flattens to a zero heading, whose dot product is 0, so
            // every point is refused and the step is skipped.
            var heading = Flat(direction).normalized;
            // With heading (1,0,0), a point at offset (2,0,1) gives about 0.89 and is a candidate,
            // while one at (1,0,2) gives about 0.45 and is not. Among the candidates, the nearest
            // is taken by 3D distance.
            var target = OnFloor(CurrentTourPoint.Floor)
                .Where(p => p != CurrentTourPoint && Vector3.Dot(heading, Flat(p.Position - from).normalized) >= StepCosine)
                .OrderBy(p => (p.Position - from).sqrMagnitude)
                .FirstOrDefault();
            if (target == null)
                skipped.OnNext(CurrentTourPoint);
            else
                Request(new Move(target, DefaultMoveSeconds, null, false));
        }

        private void OnTargetPoint(TimePoint point)
        {
            // An unknown id is reported on ErrorObservable as an ArgumentException, not on
            // skipped.
            if (points.TryGetValue(point.PointId, out var target))
                Request(new Move(target, point.Seconds, point.Rotation, false));
            else
                errors.OnNext(new ArgumentException($"The tour has no point {point.PointId}."));
        }

        private void OnTourPointImmediately(TourPoint point)
        {
            // A null or unknown point is dropped without any signal.
            if (point != null && points.TryGetValue(point.Id, out var target))
                Request(new Move(target, 0f, null, true));
        }

        private IEnumerable<TourPoint> OnFloor(int floor) => points.Values.Where(p => p.Floor == floor);

        private static TourPoint Nearest(IEnumerable<TourPoint> candidates, Vector3 position) =>
            candidates.OrderBy(p => Flat(p.Position - position).sqrMagnitude).FirstOrDefault();

        /// <summary>
        /// Dropping y makes points at different heights compare by their position on the plan.
        /// </summary>
        private static Vector3 Flat(Vector3 vector) => new Vector3(vector.x, 0f, vector.z);

        private void Request(Move move)
        {
            // If B and then C are requested while A runs, B is replaced by C, and only C runs
            // after A.
            pending = move;
            // A loop that is already running picks up pending once its current move ends.
            if (!moving)
                RunPending();
        }

        /// <summary>
        /// Async void: every exception is caught inside the loop so none escapes, and the
        /// cancellation from Dispose ends the loop without a report.
        /// </summary>
        private async void RunPending()
        {
            moving = true;
            while (pending != null && !lifetime.IsCancellationRequested)
            {
                var move = pending;
                // Cleared before the await, so a request made during this move becomes the next
                // one.
                pending = null;
                try
                {
                    await Run(move);
                }
                catch (OperationCanceledException) when (lifetime.IsCancellationRequested)
                {
                }
                catch (Exception e)
                {
                    errors.OnNext(e);
                }
            }
            moving = false;
        }

        private async UniTask Run(Move move)
        {
            var token = lifetime.Token;
            // True before the first interruptor; false in finally, even when one throws or is
            // cancelled.
            interruption.OnNext(true);
            try
            {
                // The list is copied, so modules added during an await do not disturb the loop;
                // interruptors run one after another in the order they were added.
                foreach (var module in modules.OfType<IInterruptorModule>().ToList())
                    await module.GetInterruption(move.Point, token);
            }
            finally
            {
                interruption.OnNext(false);
            }

            // Set only after every interruptor has passed, and before the move modules run, so
            // they read the new target, duration and rotation; a failed interruption leaves these
            // unchanged.
            CurrentTourPoint = move.Point;
            MoveSeconds = move.Seconds;
            MoveRotation = move.Rotation;
            // Each module is awaited in turn, and a throw stops the rest; the error then goes to
            // RunPending's report or to Start's caller.
            foreach (var module in modules.OfType<IMoveToPointModule>().ToList())
            {
                if (move.Immediately)
                    await module.OnMoveToPointImmediately(move.Point, token);
                else
                    await module.OnMoveToPoint(move.Point, token);
            }
        }

        /// <summary>
        /// One requested move: where to go, how many seconds it takes, an optional view rotation,
        /// and whether the modules redraw at once.
        /// </summary>
        private class Move
        {
            public readonly TourPoint Point;
            public readonly float Seconds;
            public readonly Quaternion? Rotation;
            public readonly bool Immediately;

            public Move(TourPoint point, float seconds, Quaternion? rotation, bool immediately)
            {
                Point = point;
                Seconds = seconds;
                Rotation = rotation;
                Immediately = immediately;
            }
        }
    }
}
