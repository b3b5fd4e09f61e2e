/*
 * Each test drives one presenter of a fresh InTour on tour 501. The tests cover overlay links and
 * moves, popups and toggles, cached videos, the minimap and its marker, shadow variants and error
 * toasts. Click feeds overlay actions and GoTo feeds the tour's target point. Effects that arrive
 * later are awaited with RunUntil polling, and immediate ones are asserted directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core;
using Core.TourModules.ModelModule;
using Domain.Entities;
using SharedGateways.Cache;
using UiKit.Action.Video;
using UiKit.Minimap;
using UiKit.MinimapMarker;
using UiKit.Overlay;
using UiKit.Shadow;
using UiKit.Toast;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.UiKit
{
    public class InTourTests
    {
        /// <summary>
        /// Sends an overlay Action intent that names a single action, with Vector3.one as its
        /// position.
        /// </summary>
        private static void Click(InTour tour, string action) =>
            tour.Overlay.Dispatch(new OverlayIntent.Action(new[] {action}, Vector3.one));

        private static void GoTo(InTour tour, int pointId)
        {
            // Pushes point pointId into the target stream with identity rotation and time 0. It
            // then waits until the tour reports that point as current, so a move that never
            // finishes fails the test.
            tour.Player.Tour.TargetPoint.OnNext(new TimePoint(pointId, Quaternion.identity, 0f));
            Assert.True(tour.RunUntil(() => tour.Player.Tour.CurrentTourPoint.Id == pointId));
        }

        [Fact]
        public void AnOverlayActionOpensItsLinkOrMovesTheTourAndTheTitleFollows()
        {
            using var tour = new InTour();
            // Waits for the starting title before clicking. The ?. lets the check run while
            // State.Value is still null.
            Assert.True(tour.RunUntil(() => tour.ControlPlayer.State.Value?.Title == "Hall"));
            var opened = new List<string>();
            Action<string> onOpened = opened.Add;
            // The handler is subscribed only around the click and removed in finally, so it never
            // stays attached to the static event after the test.
            Application.urlOpened += onOpened;
            try
            {
                Click(tour, "site");
            }
            finally
            {
                Application.urlOpened -= onOpened;
            }
            // Exactly one URL must have been opened by "site".
            Assert.Equal(new[] {"https://example.com/agency"}, opened);

            // "upstairs" moves to point 3. Both the title and the overlay set then change, and
            // only the "door" overlay remains.
            Click(tour, "upstairs");
            Assert.True(tour.RunUntil(() => tour.Player.Tour.CurrentTourPoint.Id == 3));
            Assert.True(tour.RunUntil(() => tour.ControlPlayer.State.Value.Title == "Bedroom"));
            Assert.Equal(new[] {"door"}, tour.Overlay.State.Value.Overlays.Keys);
        }

        [Fact]
        public void APopupShowsItsTextAndAToggleHidesAKindOfOverlay()
        {
            using var tour = new InTour();
            // The info, rugs and clip actions are clicked at point 2.
            GoTo(tour, 2);

            Click(tour, "info");
            var popup = tour.Popup.State.Value;
            Assert.True(popup.isShow);
            Assert.Equal("Wool rug", popup.title);
            Assert.Equal("Hand made, 2 x 1 m.", popup.body);
            Assert.Equal(2, popup.buttons.Count);

            // The first "rugs" click adds "polygon" to the hidden kinds and also closes the open
            // popup. A second click empties the hidden list again.
            Click(tour, "rugs");
            Assert.Equal(new[] {"polygon"}, tour.ToggleOverlay.State.Value.HideOverlay);
            Assert.False(tour.Popup.State.Value.isShow);
            Click(tour, "rugs");
            Assert.Empty(tour.ToggleOverlay.State.Value.HideOverlay);
        }

        [Fact]
        public void TwoCachedVideosEndingInTheSameNameOpenTheirOwnFiles()
        {
            using var tour = new InTour();
            GoTo(tour, 2);
            var video = tour.Player.Resolve<ActionVideoPresenter>();
            // Two cache entries share the path ending clip.mp4 and differ only in the ?take=2
            // query. They hold distinct bytes, 1 and 2, so the files they resolve to can be told
            // apart.
            var cache = new BinaryCache(tour.Player.Program.Database);
            var videos = new Uri(tour.Player.Program.Server.BaseUri, "tours/501/video/");
            cache.Put(new Uri(videos, "clip.mp4"), new byte[] {1}, true);
            cache.Put(new Uri(videos, "clip.mp4?take=2"), new byte[] {2}, true);

            Click(tour, "clip");
            Assert.True(tour.RunUntil(() => video.State.Value.Video != null));
            var first = video.State.Value.Video;
            video.Dispatch(new ActionVideoIntent.Close());
            GoTo(tour, 4);
            Click(tour, "clip2");
            Assert.True(tour.RunUntil(() => video.State.Value.Video != null));

            // The two clips must resolve to different file paths.
            Assert.NotEqual(first, video.State.Value.Video);
            // The first path still holds byte 1, so the second clip did not overwrite it.
            Assert.Equal(new byte[] {1}, File.ReadAllBytes(first));
        }

        [Fact]
        public void TheMinimapShowsTheFloorsAndTheMarkerAndAClickOnItMovesTheTour()
        {
            using var tour = new InTour();
            var minimap = tour.Minimap.State.Value;
            // Floor 1 has its own title. Floor 2 falls back to the localized Floor_f text
            // formatted with its number.
            Assert.Equal(new[] {1, 2}, minimap.Floors.Keys.OrderBy(k => k));
            Assert.Equal("Ground floor", minimap.Floors[1]);
            Assert.Equal(Localization.Localized(R.Floor_f, 2), minimap.Floors[2]);
            Assert.Equal(1, minimap.Floor);
            Assert.EndsWith("tours/501/plan_1_small.png", minimap.ImageUri.AbsoluteUri);

            var bounds = tour.Player.Tour.GetModule<ModelModule>().MeshBoundaries.Bounds;
            // Maps a world position into the unit square of the mesh bounds using x and z. For
            // example, with min.x 0 and size.x 10, a point at x 2.5 maps to 0.25.
            Vector2 OnMap(Vector3 p) => new Vector2((p.x - bounds.min.x) / bounds.size.x, (p.z - bounds.min.z) / bounds.size.z);
            Assert.True(tour.RunUntil(() => tour.MinimapMarker.State.Value.Position == OnMap(tour.Player.Position(1))));
            // The marker rotation at point 1 is compared with 40 to three decimal places.
            Assert.Equal(40f, tour.MinimapMarker.State.Value.Rotation, 3);

            // Clicks at point 4's map position on floor 2. The move gets a longer timeout of 15000
            // ms.
            tour.MinimapMarker.Dispatch(new MinimapMarkerIntent.Click(OnMap(tour.Player.Position(4)), 2));
            Assert.True(tour.RunUntil(() => tour.Player.Tour.CurrentTourPoint.Id == 4, 15000));
            Assert.True(tour.RunUntil(() => tour.MinimapMarker.State.Value.Position == OnMap(tour.Player.Position(4))));
            Assert.True(tour.RunUntil(() => tour.Minimap.State.Value.Floor == 2));
            Assert.EndsWith("tours/501/plan_2_small.png", tour.Minimap.State.Value.ImageUri.AbsoluteUri);

            // Switching to the Large type swaps the floor-2 plan from the small image to the big
            // one, and no wait is needed.
            tour.Minimap.Dispatch(new MinimapIntent.ChangeType(MinimapImageType.Large));
            Assert.EndsWith("tours/501/plan_2_big.png", tour.Minimap.State.Value.ImageUri.AbsoluteUri);
        }

        [Fact]
        public void TheShadowListOffersThePointsVariantsAndAClickShowsOne()
        {
            using var tour = new InTour();
            var state = tour.Shadow.State.Value;
            // Point 1 offers two shadow variants, and the current one starts as "default".
            Assert.Equal(new[] {"default", "oak"}, state.availableShadows);
            Assert.Equal("default", state.currentId);
            var oakFace = new Uri(tour.Player.Program.Server.BaseUri, "tours/501/1024/p1_oak_f0.png");

            // Passes the oak entry taken from the state's own shadow map.
            tour.Shadow.Dispatch(new ShadowIntent.ClickShadow("oak", state.shadow.shadows["oak"]));

            Assert.Equal("oak", tour.Shadow.State.Value.currentId);
            // Waits until the oak variant's first face image at 1024 is in the player's cache.
            Assert.True(tour.RunUntil(() => tour.Player.Cached(oakFace)));
        }

        [Fact]
        public void ATourErrorBecomesAnErrorToast()
        {
            using var tour = new InTour();

            // Point 99 is not part of the tour. The toast is read with no wait, so the error must
            // reach it before OnNext returns.
            tour.Player.Tour.TargetPoint.OnNext(new TimePoint(99, Quaternion.identity, 0f));

            var toast = tour.Toast.State.Value.Toast;
            Assert.Equal(Toast.Type.ERROR, toast.type);
            Assert.Contains("99", toast.text);
        }
    }
}
