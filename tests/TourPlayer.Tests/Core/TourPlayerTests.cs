/*
 * Tests the tour player core: launching tour 501, moving by target, click, minimap and direction,
 * switching finishing variants, stopping, and the order in which a TourObject calls its modules.
 * Most tests use Player, which launches the tour and records statuses and interruptions. The
 * module-order test instead builds a TourObject directly with two Recorder modules writing to one
 * shared call list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core;
using Core.TourBuilder;
using Core.TourModules;
using Core.TourModules.RegularModule;
using Cysharp.Threading.Tasks;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using SharedGateways.TourLaunch;
using TourPlayer.Tests.Gateways;
using UiKit.Overlay;
using UiKit.Shadow;
using UniRx;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.Core
{
    public class TourPlayerTests
    {
        /// <summary>
        /// Subscribes and disposes at once, so it returns only a value the observable emits during
        /// Subscribe, such as a current value; otherwise it returns default(T).
        /// </summary>
        private static T Latest<T>(IObservable<T> source)
        {
            var value = default(T);
            source.Subscribe(v => value = v).Dispose();
            return value;
        }

        [Fact]
        public void LaunchPlaysTheStartPointAndPublishesItsOverlaysAndShadows()
        {
            using var player = new Player();

            // A launch goes through exactly these four statuses in this order.
            Assert.Equal(new[] {"NothingIsHappening", "GettingMeta", "Launching", "Playing"}, player.Statuses);
            Assert.Equal(1, player.Tour.CurrentTourPoint.Id);
            Assert.Equal(player.Position(1), player.Tour.RealSpectator.Position);
            Assert.Equal(40f, player.Tour.RealSpectator.Rotation.eulerAngles.y, 3);
            Assert.Equal(new[] {"label", "stairs"}, Latest(player.Resolve<IOverlayInteractor>().OverlaysAsObservable()).Keys.OrderBy(k => k));
            var shadows = player.Resolve<IShadowInteractor>();
            Assert.Contains("oak", Latest(shadows.ShadowsAsObservable()).shadows.Keys);
            Assert.Equal(new[] {"oak"}, Latest(shadows.AvailableShadowsAsObservable()));
            Assert.Equal("default", Latest(shadows.CurrentShadowAsObservable()));
            // The loading interruption is reported off, then on, then off again.
            Assert.Equal(new[] {false, true, false}, player.Interruptions);
            Assert.NotNull(player.Tour.GetModule<PointHandlerModule>());
            Assert.True(player.Tour.TryGetModule<global::Gateways.GarbageCollectionModule>(out _));
        }

        [Fact]
        public void MovesGoToTheTargetTheClickedPointOrTheNearestOnTheMinimapFloor()
        {
            using var player = new Player();
            var tour = player.Tour;
            var regular = tour.GetModule<RegularModule>();
            var smooth = new List<bool>();
            var fades = new List<bool>();
            var skipped = new List<int>();
            regular.MoveSmoothlyAsObservable().Subscribe(smooth.Add);
            regular.FadeRequestEvent += request => fades.Add(request.IsFadeIn);
            tour.SkipTransactionObservable.Subscribe(point => skipped.Add(point.Id));

            // Sends the tour to point 2 with a 90 degree yaw; smooth motion is reported false,
            // true, false around the move, and the overlays change to point 2's set.
            tour.TargetPoint.OnNext(new TimePoint(2, Quaternion.Euler(0f, 90f, 0f), 0.2f));
            Assert.True(Program.RunUntil(() => tour.CurrentTourPoint.Id == 2 && smooth.Count == 3));
            Assert.Equal(player.Position(2), tour.RealSpectator.Position);
            Assert.Equal(90f, tour.RealSpectator.Rotation.eulerAngles.y, 3);
            Assert.Equal(new[] {false, true, false}, smooth);
            Assert.Equal(new[] {"hide", "lamp", "rug", "tv"}, Latest(player.Resolve<IOverlayInteractor>().OverlaysAsObservable()).Keys.OrderBy(k => k));

            tour.RawPoint.OnNext(new Vector3(4.2f, 0f, 0.3f));
            // A click in the view lands on the model's floor, seen from inside as the regular view sees it.
            Physics.queriesHitBackfaces = true;
            // Casts from the spectator toward (0.4, 0, -0.2) with backface hits on; the nearest
            // hit must lie within 1e-4 of that point.
            var floor = Physics.RaycastAll(new Ray(tour.RealSpectator.Position, new Vector3(0.4f, 0f, -0.2f) - tour.RealSpectator.Position), 2500f).OrderBy(hit => hit.distance).First();
            Assert.True((floor.point - new Vector3(0.4f, 0f, -0.2f)).magnitude < 1e-4f);
            tour.RawPoint.OnNext(floor.point);
            // Clicking that floor point returns to point 1 with two more smooth reports. Sending
            // the same spot again right after adds no skip entry.
            Assert.True(Program.RunUntil(() => tour.CurrentTourPoint.Id == 1 && smooth.Count == 5));
            tour.RawPoint.OnNext(new Vector3(0.4f, 0f, -0.2f));
            Assert.Equal(new[] {2, 1}, skipped);

            tour.RawPoint2D.OnNext(new IndirectPoint {position = new Vector2(2.5f, 1.5f), floorId = 2});
            // A minimap point on floor 2 moves to point 4 with a fade in, then out; this wait
            // allows 15000.
            Assert.True(Program.RunUntil(() => tour.CurrentTourPoint.Id == 4 && fades.Count == 2, 15000));
            Assert.Equal(new[] {true, false}, fades);
            Assert.Equal(player.Position(4), tour.RealSpectator.Position);

            tour.MoveTowards.OnNext(Vector3.left);
            Assert.True(Program.RunUntil(() => tour.CurrentTourPoint.Id == 3));
            tour.MoveTowards.OnNext(Vector3.left);
            // Skipped holds 2, 1 and 3 but not 4, so the minimap move to 4 published no skip, and
            // the second left move at point 3 added none either.
            Assert.Equal(new[] {2, 1, 3}, skipped);
        }

        [Fact]
        public void AFinishingChoiceRedrawsThePointWithItsVariantsFaces()
        {
            using var player = new Player();
            // Point 1's oak face 0 is not cached before the choice and must be cached after
            // ClickShadow.
            var oakFace = new Uri(player.Program.Server.BaseUri, "tours/501/1024/p1_oak_f0.png");
            Assert.False(player.Cached(oakFace));
            var shadows = player.Resolve<IShadowInteractor>();

            shadows.ClickShadow("floor", "oak");

            Assert.Equal("oak", Latest(shadows.CurrentShadowAsObservable()));
            Assert.True(Program.RunUntil(() => player.Cached(oakFace)));
        }

        [Fact]
        public void EachMoveRunsTheInterruptionsThenTheMoveHooksInOrder()
        {
            EngineLoop.Install();
            var calls = new List<string>();
            // A TourObject built straight from the sample metadata, without the program;
            // EngineLoop.Install comes first so frames can be run.
            using var tour = new TourObject(MetaTests.Sample(), new GameObject("Root").transform, float.PositiveInfinity);
            tour.AddModule(new Recorder("a", calls));
            tour.AddModule(new Recorder("b", calls));

            // Start gives "waits 1" then "shows 1" for each module, and the move to 3 gives "waits
            // 3" then "moves to 3". That is 2 modules times 2 calls times 2 points, 8 entries.
            // Within each step a precedes b, and all interruptions finish before any move hook.
            Program.Await(tour.Start(null));
            tour.TargetPoint.OnNext(new TimePoint(3, Quaternion.identity, 1f));
            Assert.True(Program.RunUntil(() => calls.Count == 8));

            Assert.Equal(new[]
            {
                "a waits 1", "b waits 1", "a shows 1", "b shows 1",
                "a waits 3", "b waits 3", "a moves to 3", "b moves to 3"
            }, calls);
        }

        [Fact]
        public void StopTearsTheTourDownAndClearsTheControllers()
        {
            using var player = new Player();
            // Keeps the parent of the tour root, whose children must all be gone after stopping.
            var root = ((TourObject) player.Tour).Root.parent;

            player.Resolve<StopLaunchedTour>().Execute();

            Assert.True(Program.RunUntil(() => player.Status is TourLaunchStatus.NothingIsHappening && root.childCount == 0));
            // Skip(4) drops the four launch statuses, leaving only the two stop statuses.
            Assert.Equal(new[] {"Stopping", "NothingIsHappening"}, player.Statuses.Skip(4));
            // After stopping, the overlays are empty and the shadows value is null.
            Assert.Empty(Latest(player.Resolve<IOverlayInteractor>().OverlaysAsObservable()));
            Assert.Null(Latest(player.Resolve<IShadowInteractor>().ShadowsAsObservable()));
        }

        /// <summary>
        /// Test module that logs each interruption and move hook with its name and point id, so the
        /// call order across modules can be checked.
        /// </summary>
        private sealed class Recorder : IInterruptorModule, IMoveToPointModule
        {
            private readonly string name;
            private readonly List<string> calls;

            public Recorder(string name, List<string> calls)
            {
                this.name = name;
                this.calls = calls;
            }

            public void Bind(ITourComposition composition)
            {
            }

            /// <summary>
            /// Yields once before logging, so the log shows whether the tour waits for each
            /// interruption to finish before calling the next module or the move hooks.
            /// </summary>
            public async UniTask GetInterruption(TourPoint point, CancellationToken cancellationToken)
            {
                await UniTask.Yield();
                calls.Add($"{name} waits {point.Id}");
            }

            public UniTask OnMoveToPoint(TourPoint point, CancellationToken cancellationToken = default)
            {
                calls.Add($"{name} moves to {point.Id}");
                return UniTask.CompletedTask;
            }

            public UniTask OnMoveToPointImmediately(TourPoint point, CancellationToken cancellationToken = default)
            {
                calls.Add($"{name} shows {point.Id}");
                return UniTask.CompletedTask;
            }

            public void Dispose()
            {
            }
        }
    }
}
