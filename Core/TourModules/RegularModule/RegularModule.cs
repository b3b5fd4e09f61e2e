/*
 * Shows the current point's six faces on a box that follows the spectator, and moves the spectator
 * between points. GetInterruption loads the faces (the current shadow's if the point has them,
 * else the plain ones) and keeps them with the point's id. The move methods draw through Draw,
 * which accepts only that point, so GetInterruption for the same point must finish before each
 * move, and Bind must run before both. The point last drawn decides how the next move goes.
 */
using System;
using System.Linq;
using System.Threading;
using Core.DefaultBehaviours;
using Core.TourBuilder;
using Core.TourBuilder.Spectators;
using Core.Utils;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core.TourModules.RegularModule
{
    /// <summary>
    /// The 360° view: the point's six faces (of the shadow shown, if the point has it) on a box
    /// around the spectator, loaded while the move is held up. A move on the same floor carries the
    /// spectator there (MoveSmoothlyAsObservable true meanwhile), one to another floor fades out and
    /// in (FadeRequestEvent); RotateSpectator turns the view.
    /// </summary>
    public class RegularModule : IInterruptorModule, IMoveToPointModule
    {
        /// <summary>
        /// A drag of 100 units turns the view 20°.
        /// </summary>
        private const float DegreesPerUnit = 0.2f;
        /// <summary>
        /// Pitch stays within ±85°, short of straight up or straight down.
        /// </summary>
        private const float MaxPitch = 85f;
        /// <summary>
        /// Draw gives face i of the loaded set to txA{i}, so the meta's face order is the order the
        /// shader receives.
        /// </summary>
        private static readonly int[] FaceIds = Enumerable.Range(0, 6).Select(i => Shader.PropertyToID("txA" + i)).ToArray();
        private static readonly int MatrixId = Shader.PropertyToID("mxA");
        private static readonly int CentreId = Shader.PropertyToID("posA");

        /// <summary>
        /// The key into each point's per-resolution faces; a point without this key makes
        /// GetInterruption throw.
        /// </summary>
        private readonly int resolution;
        private readonly IAssetAccessor assets;
        private readonly Subject<Vector2> rotate = new Subject<Vector2>();
        private readonly BehaviorSubject<bool> moveSmoothly = new BehaviorSubject<bool>(false);
        private readonly CompositeDisposable subscriptions = new CompositeDisposable();
        private ITourComposition composition;
        /// <summary>
        /// Null until the first Draw, which makes the next move a jump.
        /// </summary>
        private TourPoint shown;
        /// <summary>
        /// Holds only the last loaded point; another GetInterruption replaces it.
        /// </summary>
        private (int pointId, Texture2D[] faces) loaded;

        public RegularModule(int resolution, IAssetAccessor assets)
        {
            this.resolution = resolution;
            this.assets = assets;
        }

        public Spectator Spectator => composition?.RealSpectator;
        public IObserver<Vector2> RotateSpectator => rotate;
        public event Action<FadeRequest> FadeRequestEvent;

        /// <summary>
        /// The box the faces are drawn on; a view per eye draws them with its material.
        /// </summary>
        public Renderer Box { get; private set; }

        public IObservable<bool> MoveSmoothlyAsObservable() => moveSmoothly;

        /// <summary>
        /// The rotation's turn about the vertical only, as a headset leaves pitch and roll to the
        /// head.
        /// </summary>
        public static Quaternion ResetRightAxis(Quaternion rotation) => Quaternion.Euler(0f, rotation.eulerAngles.y, 0f);

        public void ResetRightAxisLocalRotation() => Spectator.Rotation = ResetRightAxis(Spectator.Rotation);

        public void Bind(ITourComposition composition)
        {
            this.composition = composition;
            var box = new GameObject("Cubemap");
            // The box is a child of the spectator, so it moves with it.
            box.transform.SetParent(composition.RealSpectator.transform, false);
            Box = box.AddComponent<MeshRenderer>();
            Box.material = new Material(Shader.Find("Tour/CubemapBox"));
            // With the identity matrix, the faces are sampled unturned.
            Box.material.SetMatrix(MatrixId, Matrix4x4.identity);
            rotate.Subscribe(Rotate).AddTo(subscriptions);
        }

        public async UniTask GetInterruption(TourPoint point, CancellationToken cancellationToken)
        {
            var meta = composition.Meta.Points[point.Id];
            // Null when GetModule gives no ShadowController. In that case, or when the point lacks
            // the current shadow, the plain faces are used.
            var shadow = composition.GetModule<ShadowModule.ShadowController>()?.Current.id;
            var faces = shadow != null && meta.Shadows.TryGetValue(shadow, out var variant) ? variant : meta.Faces;
            // The six textures load together, and the array keeps their order whatever order they
            // finish in. A failure or cancellation leaves loaded as it was.
            var textures = await UniTask.WhenAll(faces[resolution].Select(face => assets.GetTexture(face, cancellationToken)));
            loaded = (point.Id, textures);
        }

        public async UniTask OnMoveToPoint(TourPoint point, CancellationToken cancellationToken = default)
        {
            var seconds = composition.MoveSeconds;
            var rotation = composition.MoveRotation;
            // The first move, or one with no duration, jumps straight to the point.
            if (shown == null || seconds <= 0f)
            {
                Show(point, rotation);
            }
            else if (shown.Floor == point.Floor)
            {
                var from = Spectator.Position;
                var look = Spectator.Rotation;
                // The destination's faces are drawn before the glide starts, so the spectator
                // travels from where it stood inside the new point's box. The view turns only if
                // the move gives a rotation.
                Draw(point);
                moveSmoothly.OnNext(true);
                try
                {
                    await Tween.DoInOutCubicFloat(t =>
                    {
                        Spectator.Position = Vector3.Lerp(from, point.Position, t);
                        if (rotation != null)
                            Spectator.Rotation = Quaternion.Slerp(look, rotation.Value, t);
                    }, 0f, 1f, seconds, cancellationToken);
                }
                finally
                {
                    // Reset even when the tween is cancelled or throws.
                    moveSmoothly.OnNext(false);
                }
            }
            else
            {
                // On another floor, a 1-second move fades for 0.5 s, switches points while faded,
                // then fades back for 0.5 s.
                var half = seconds / 2f;
                FadeRequestEvent?.Invoke(new FadeRequest(true, half));
                await UniTask.Delay(TimeSpan.FromSeconds(half), cancellationToken: cancellationToken);
                Show(point, rotation);
                FadeRequestEvent?.Invoke(new FadeRequest(false, half));
                await UniTask.Delay(TimeSpan.FromSeconds(half), cancellationToken: cancellationToken);
            }
        }

        public UniTask OnMoveToPointImmediately(TourPoint point, CancellationToken cancellationToken = default)
        {
            // Jumps regardless of the floor or the point shown.
            Show(point, composition.MoveRotation);
            return UniTask.CompletedTask;
        }

        public void Dispose()
        {
            subscriptions.Dispose();
            moveSmoothly.OnNext(false);
            if (Box != null)
                Object.Destroy(Box.gameObject);
        }

        private void Show(TourPoint point, Quaternion? rotation)
        {
            Draw(point);
            Spectator.Position = point.Position;
            if (rotation != null)
                Spectator.Rotation = rotation.Value;
        }

        private void Draw(TourPoint point)
        {
            // loaded starts as (0, null), so the null check stops point 0 from passing before
            // anything is loaded.
            if (loaded.pointId != point.Id || loaded.faces == null)
                throw new InvalidOperationException($"The faces of the point {point.Id} are not loaded.");
            for (var i = 0; i < FaceIds.Length; i++)
                Box.material.SetTexture(FaceIds[i], loaded.faces[i]);
            Box.material.SetVector(CentreId, point.Position);
            shown = point;
        }

        private void Rotate(Vector2 delta)
        {
            var euler = Spectator.Rotation.eulerAngles;
            // DeltaAngle maps euler.x from 0..360 to −180..180 so the clamp works: 350° becomes
            // −10°, and delta.y = 50 then gives 0°. Roll is dropped.
            var pitch = Mathf.Clamp(Mathf.DeltaAngle(0f, euler.x) + delta.y * DegreesPerUnit, -MaxPitch, MaxPitch);
            Spectator.Rotation = Quaternion.Euler(pitch, euler.y - delta.x * DegreesPerUnit, 0f);
        }

        /// <summary>
        /// Duration is in seconds, for each half of a floor change.
        /// </summary>
        public class FadeRequest
        {
            public bool IsFadeIn { get; }
            public float Duration { get; }

            public FadeRequest(bool isFadeIn, float duration)
            {
                IsFadeIn = isFadeIn;
                Duration = duration;
            }
        }
    }
}
