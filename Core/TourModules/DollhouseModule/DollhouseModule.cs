/*
 * Orbits the real spectator around a target inside the model's bounds. Bind takes the bounds from
 * ModelModule, fits a distance to them and subscribes the inputs. Toggle saves or restores the
 * spectator's pose, and each input updates yaw, pitch, distance or target, then calls Place. Bind
 * must run before Toggle or any input.
 */
using System;
using System.Threading;
using Core.TourBuilder;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;

namespace Core.TourModules.DollhouseModule
{
    /// <summary>
    /// The model seen from outside: in the dollhouse the spectator circles the model, looking at a
    /// spot that RotateSpectator turns around, Zoom brings nearer (by percent) and Pan shifts within
    /// the model; Toggle goes in or out, and a move to a point leaves it first, back where the
    /// spectator stood.
    /// </summary>
    public class DollhouseModule : IInterruptorModule
    {
        /// <summary>
        /// A drag of 100 units turns the view 20°.
        /// </summary>
        private const float DegreesPerUnit = 0.2f;
        /// <summary>
        /// Pitch stays within 10°–89°, which keeps the spectator above the model.
        /// </summary>
        private const float MinPitch = 10f;
        private const float MaxPitch = 89f;

        private readonly float fov;
        private readonly BehaviorSubject<bool> isInDollhouse = new BehaviorSubject<bool>(false);
        private readonly Subject<Vector2> rotate = new Subject<Vector2>();
        private readonly Subject<float> zoom = new Subject<float>();
        private readonly Subject<Vector2> pan = new Subject<Vector2>();
        private readonly CompositeDisposable subscriptions = new CompositeDisposable();
        private ITourComposition composition;
        private Bounds bounds;
        private Vector3 target;
        private float yaw;
        private float pitch = 45f;
        private float distance;
        private float fitDistance;
        private (Vector3 position, Quaternion rotation) stood;

        public DollhouseModule(float fov)
        {
            this.fov = fov;
        }

        public bool IsInDollhouse => isInDollhouse.Value;
        public IObservable<bool> IsInDollhouseAsObservable => isInDollhouse;
        public IObserver<Vector2> RotateSpectator => rotate;
        public IObserver<float> Zoom => zoom;
        public IObserver<Vector2> Pan => pan;

        public void Bind(ITourComposition composition)
        {
            this.composition = composition;
            bounds = composition.GetModule<ModelModule.ModelModule>().MeshBoundaries.Bounds;
            // The bounds' enclosing sphere fills the view when sin(fov/2) = r/d: radius 5 and fov
            // 60 give d = 10. The 0.1 floor keeps empty bounds from giving a zero distance.
            fitDistance = Mathf.Max(bounds.extents.magnitude, 0.1f) / Mathf.Sin(fov * 0.5f * Mathf.Deg2Rad);
            // Input that arrives outside the dollhouse is dropped.
            rotate.Where(_ => IsInDollhouse).Subscribe(Rotate).AddTo(subscriptions);
            zoom.Where(_ => IsInDollhouse).Subscribe(Zooming).AddTo(subscriptions);
            pan.Where(_ => IsInDollhouse).Subscribe(Panning).AddTo(subscriptions);
        }

        public void Toggle()
        {
            var spectator = composition.RealSpectator;
            if (IsInDollhouse)
            {
                // The pose is restored before false is published, so observers find the spectator
                // already back.
                spectator.Position = stood.position;
                spectator.Rotation = stood.rotation;
                isInDollhouse.OnNext(false);
                return;
            }

            stood = (spectator.Position, spectator.Rotation);
            target = bounds.center;
            // Pitch carries over from the last visit, while yaw starts from the spectator's
            // heading.
            yaw = spectator.Rotation.eulerAngles.y;
            distance = fitDistance;
            isInDollhouse.OnNext(true);
            Place();
        }

        public UniTask GetInterruption(TourPoint point, CancellationToken cancellationToken)
        {
            if (IsInDollhouse)
                Toggle();
            return UniTask.CompletedTask;
        }

        public void Dispose()
        {
            subscriptions.Dispose();
            isInDollhouse.OnNext(false);
        }

        private void Rotate(Vector2 delta)
        {
            yaw += delta.x * DegreesPerUnit;
            // Upward input lowers pitch: from 45°, delta.y = 50 gives 35°.
            pitch = Mathf.Clamp(pitch - delta.y * DegreesPerUnit, MinPitch, MaxPitch);
            Place();
        }

        private void Zooming(float percent)
        {
            // Percent 25 at distance 10 gives 7.5; the result stays between a quarter of
            // fitDistance and twice it.
            distance = Mathf.Clamp(distance * (1f - percent / 100f), fitDistance / 4f, fitDistance * 2f);
            Place();
        }

        private void Panning(Vector2 delta)
        {
            var rotation = Quaternion.Euler(0f, yaw, 0f);
            // The shift is horizontal, turned by yaw alone, and scaled by distance, so pan speed
            // follows zoom: at distance 10, delta.x = 10 moves about 0.35.
            var shift = rotation * new Vector3(-delta.x, 0f, -delta.y) * (distance * DegreesPerUnit * Mathf.Deg2Rad);
            // Clamped per axis, so the target never leaves the bounds.
            target = Vector3.Min(Vector3.Max(target + shift, bounds.min), bounds.max);
            Place();
        }

        private void Place()
        {
            var rotation = Quaternion.Euler(pitch, yaw, 0f);
            composition.RealSpectator.Rotation = rotation;
            // Pitch 45, yaw 0 and distance 10 put the spectator at target + (0, 7.07, −7.07),
            // facing the target.
            composition.RealSpectator.Position = target - rotation * Vector3.forward * distance;
        }
    }
}
