using System.Linq;
using Domain.Entities;
using TMPro;
using TourPlayer.Tests.Gateways;
using UniRx;
using UiKit.Base;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.App
{
    public class StartTests
    {
        /// <summary>
        /// Type names of every BaseView whose object is active in the hierarchy; tests compare them
        /// with view class names such as FolderView.
        /// </summary>
        private static string[] OpenViews() =>
            Object.FindObjectsOfType<BaseView>().Where(v => v.gameObject.activeInHierarchy).Select(v => v.GetType().Name).ToArray();

        /// <summary>
        /// Gathers the text of every TMP_Text under each active view with the given type name, so a
        /// test can wait for a title to appear. An inactive view contributes nothing, and several
        /// active views of one type are merged into one array.
        /// </summary>
        private static string[] Texts(string view) =>
            Object.FindObjectsOfType<BaseView>().Where(v => v.GetType().Name == view && v.gameObject.activeInHierarchy)
                .SelectMany(v => v.GetComponentsInChildren<TMP_Text>()).Select(t => t.text).ToArray();

        /// <summary>Starts the program in the host's scene, against the server stand-in; disposing it tears the scene down.</summary>
        private static void StartProgram(System.Action<Zenject.DiContainer, Program> body, System.Action configure = null)
        {
            // The scene factory builds the host scene and returns its SceneContext; the using
            // declaration disposes the program whether body returns or throws.
            using var program = new Program(configure: configure, scene: () =>
            {
                Host.Scene.Build();
                return Object.FindObjectOfType<Zenject.SceneContext>();
            });
            body(program.Container, program);
        }

        [Fact]
        public void ALaunchedTourShowsItsStartPointsTitle()
        {
            StartProgram((container, _) =>
            {
                // The launch happens only after the lobby's folder list shows the portfolio.
                Assert.True(Program.RunUntil(() => Texts("FolderView").Contains("Maple Cottage")));
                container.Resolve<global::Domain.UseCases.CoreCases.LaunchTour>().Execute(501, 1000);
                Assert.True(Program.RunUntil(() => Texts("ControlPlayerView").Contains("Hall")));
                // Only the address suffix is checked; the ?. lets a missing image pass null to
                // EndsWith, which fails the assertion.
                Assert.EndsWith("plan_1_small.png", container.Resolve<global::UiKit.Minimap.MinimapPresenter>().State.Value.ImageUri?.AbsoluteUri);
                // The lobby CamBox is captured while active, so its state can be checked after
                // leaving the start point and again after stopping.
                var lobbyBox = Object.FindObjectOfType<global::App.Violation.CamBox>().gameObject;
                // Once the status becomes Playing, the tour is sent to point 2; Take(1) limits
                // this to the first Playing status. The lobby box must then deactivate, and
                // stopping must bring back the folder view with the box active again.
                container.Resolve<global::Domain.UseCases.CoreCases.GetLaunchedTour>().Observe().OfType<TourLaunchStatus, TourLaunchStatus.Playing>().Take(1)
                    .Subscribe(playing => playing.TourObject.TargetPoint.OnNext(new global::Core.TimePoint(2, Quaternion.identity, 5f)));
                Assert.True(Program.RunUntil(() => !lobbyBox.activeSelf));
                container.Resolve<global::Domain.UseCases.CoreCases.StopLaunchedTour>().Execute();
                Assert.True(Program.RunUntil(() => OpenViews().Contains("FolderView")));
                Assert.True(lobbyBox.activeSelf);
            });
        }

        [Fact]
        public void ATourActionStopsTheTourAndLaunchesItsTour()
        {
            StartProgram((container, _) =>
            {
                // Records the type name of every launch status, so the test can count how many
                // times a tour went through GettingMeta.
                var statuses = new System.Collections.Generic.List<string>();
                container.Resolve<global::Domain.UseCases.CoreCases.GetLaunchedTour>().Observe().Subscribe(s => statuses.Add(s.GetType().Name));
                container.Resolve<global::Domain.UseCases.CoreCases.LaunchTour>().Execute(501, 1000);
                Assert.True(Program.RunUntil(() => Texts("ControlPlayerView").Contains("Hall")));
                var overlay = container.Resolve<global::UiKit.Overlay.OverlayPresenter>();
                // The upstairs action moves within the same tour to the point titled Bedroom.
                overlay.Dispatch(new global::UiKit.Overlay.OverlayIntent.Action(new[] {"upstairs"}, Vector3.zero));
                Assert.True(Program.RunUntil(() => Texts("ControlPlayerView").Contains("Bedroom")));
                // The flat2 action instead leads to a second launch, seen as a second GettingMeta
                // status and then the Entrance title.
                overlay.Dispatch(new global::UiKit.Overlay.OverlayIntent.Action(new[] {"flat2"}, Vector3.zero));
                Assert.True(Program.RunUntil(() => statuses.Count(s => s == "GettingMeta") == 2));
                Assert.True(Program.RunUntil(() => Texts("ControlPlayerView").Contains("Entrance")));
            });
        }

        [Fact]
        public void AFinishingVariantsPriceRequestReachesTheServerWithTheEmailAndChoices()
        {
            StartProgram((container, program) =>
            {
                container.Resolve<global::Domain.UseCases.CoreCases.LaunchTour>().Execute(501, 1000);
                // Waits for the shadow view's total at the default variant; after ShowListOrChange
                // the total must become +3200 EUR.
                Assert.True(Program.RunUntil(() => Texts("ShadowView").Contains("Total: +0 EUR")));
                var view = Object.FindObjectOfType<global::UiKit.Shadow.ShadowView>();
                view.GetComponentInChildren<global::UiKit.Shadow.ShadowList>().ShowListOrChange();
                Assert.True(Program.RunUntil(() => Texts("ShadowView").Contains("Total: +3200 EUR")));
                var price = view.GetComponentInChildren<global::UiKit.Shadow.ShadowPrice>();
                price.ShowInvoiceMenu();
                view.GetComponentInChildren<TMP_InputField>().text = "buyer@example.com";
                price.ClickInvoce();
                Assert.True(Program.RunUntil(() => program.Server.Invoices.Any(i => i.Email == "buyer@example.com" && i.Choices["floor"] == "oak")));
            });
        }

        /// <summary>
        /// True while any playing AudioSource has the clip named silence.wav, the sound these tests
        /// treat as the tour's.
        /// </summary>
        private static bool TourSoundPlays() =>
            Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name == "silence.wav");

        [Fact]
        public void AVideoActionOnTheFirstLaunchPausesTheToursSound()
        {
            StartProgram((container, _) =>
            {
                // After the tour sound is heard at the living room, the clip action must stop it
                // within the 2000 limit.
                LaunchInLivingRoom(container);
                Assert.True(Program.RunUntil(TourSoundPlays));
                Click(container, "clip");
                Assert.True(Program.RunUntil(() => !TourSoundPlays(), 2000));
            });
        }

        /// <summary>
        /// Names of the active components of type T, used to see which variant object (screen or
        /// VR) a popup or video shows.
        /// </summary>
        private static string[] Shown<T>() where T : Component =>
            Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).Select(c => c.name).ToArray();

        /// <summary>
        /// Launches tour 501 starting at point 2 and waits for its title, Living room, in the
        /// player controls.
        /// </summary>
        private static void LaunchInLivingRoom(Zenject.DiContainer container)
        {
            container.Resolve<global::Domain.UseCases.CoreCases.LaunchTour>().Execute(501, 1000, new global::Core.TourBuilder.SkyboxPoint(2, Quaternion.identity));
            Assert.True(Program.RunUntil(() => Texts("ControlPlayerView").Contains("Living room")));
        }

        /// <summary>
        /// Dispatches an overlay action with a single key, as a click on that overlay would; the
        /// position is zero.
        /// </summary>
        private static void Click(Zenject.DiContainer container, string action) =>
            container.Resolve<global::UiKit.Overlay.OverlayPresenter>().Dispatch(new global::UiKit.Overlay.OverlayIntent.Action(new[] {action}, Vector3.zero));

        [Fact]
        public void OnTheScreenAPopupAndAVideoShowOnlyTheirScreenVariants()
        {
            StartProgram((container, _) =>
            {
                LaunchInLivingRoom(container);
                Click(container, "info");
                Assert.True(Program.RunUntil(() => Texts("ActionPopupView").Contains("Wool rug")));
                // Only the object named popup may be active for the popup, and only videoView for
                // the video, so no other variant shows beside them.
                Assert.Equal(new[] {"popup"}, Shown<global::UiKit.Action.Popup.Popup>());
                Click(container, "clip");
                Assert.True(Program.RunUntil(() => Shown<global::UiKit.Action.Video.ActionVideoBase>().Any()));
                Assert.Equal(new[] {"videoView"}, Shown<global::UiKit.Action.Video.ActionVideoBase>());
            });
        }

        [Fact]
        public void ASecondSoundStartedWhileTheFirstPlaysIsHeard()
        {
            StartProgram((container, _) =>
            {
                // Starts at point 4, titled Bathroom, where the music actions are.
                container.Resolve<global::Domain.UseCases.CoreCases.LaunchTour>().Execute(501, 1000, new global::Core.TourBuilder.SkyboxPoint(4, Quaternion.identity));
                Assert.True(Program.RunUntil(() => Texts("ControlPlayerView").Contains("Bathroom")));
                bool ChimePlays() => Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name == "chime.wav");
                Click(container, "music");
                Assert.True(Program.RunUntil(ChimePlays));
                // The second sound action, started while chime.wav still plays, must leave
                // chime.wav playing within the 3000 limit.
                Click(container, "music2");
                Assert.True(Program.RunUntil(ChimePlays, 3000));
            });
        }

        [Fact]
        public void InVrATallVideoFitsTheScreensLimit()
        {
            StartProgram((container, program) =>
            {
                // Reads the sample clip, overwrites four bytes near its end, and puts the result
                // in the program's binary cache under the clip's server address. The player then
                // finds this altered file in its cache.
                var clip = System.IO.File.ReadAllBytes(System.IO.Path.Combine(TestEnvironment.RepoRoot, "stubs", "TourServer", "data", "tours", "501", "video", "clip.mp4"));
                clip[^8] = 0x07;
                clip[^7] = 0xD0;
                clip[^4] = 0x0B;
                clip[^3] = 0xB8;
                new global::SharedGateways.Cache.BinaryCache(program.Database).Put(new System.Uri(program.Server.BaseUri, "tours/501/video/clip.mp4"), clip, true);
                UnityEngine.XR.Headset.Switch(true);
                try
                {
                    var bar = container.Resolve<global::App.Ui.ButtonsBar.ButtonsBarPresenter>();
                    Assert.True(Program.RunUntil(() => bar.State.Value.HasHeadset));
                    // Switches the display mode to VR once the bar reports the headset.
                    bar.Dispatch(new global::App.Ui.ButtonsBar.ButtonsBarIntent.TVVRValue());
                    LaunchInLivingRoom(container);
                    Click(container, "clip");
                    Assert.True(Program.RunUntil(() => Shown<global::UiKit.Action.Video.ActionVideoVR>().Any()));
                    var screen = Object.FindObjectOfType<global::UiKit.Action.Video.ActionVideoVR>();
                    // The VR screen's private image field is read by reflection; for the altered
                    // clip its rect must be exactly 512 by 768.
                    Assert.Equal(new Vector2(512f, 768f), Field<UnityEngine.UI.RawImage>(screen, "image").GetComponent<RectTransform>().rect.size);
                }
                finally
                {
                    UnityEngine.XR.Headset.Switch(false);
                }
            });
        }

        [Fact]
        public void ASecondLaunchListsTheMinimapFloors()
        {
            StartProgram((container, _) =>
            {
                var launch = container.Resolve<global::Domain.UseCases.CoreCases.LaunchTour>();
                launch.Execute(501, 1000);
                // The first launch lists Ground floor in the minimap; the tour is then stopped and
                // the lobby must return.
                Assert.True(Program.RunUntil(() => Texts("MinimapView").Contains("Ground floor")));
                container.Resolve<global::Domain.UseCases.CoreCases.StopLaunchedTour>().Execute();
                Assert.True(Program.RunUntil(() => OpenViews().Contains("FolderView")));
                launch.Execute(501, 1000);
                Assert.True(Program.RunUntil(() => Texts("ControlPlayerView").Contains("Hall")));
                // The second launch of the same tour must list Ground floor again; this is checked
                // after the start title appears, with a 3000 limit.
                Assert.True(Program.RunUntil(() => Texts("MinimapView").Contains("Ground floor"), 3000));
            });
        }

        [Fact]
        public void InVrATriggerPressGoesWhereTheHandAimsOnce()
        {
            StartProgram((container, _) =>
            {
                UnityEngine.XR.Headset.Switch(true);
                try
                {
                    var bar = container.Resolve<global::App.Ui.ButtonsBar.ButtonsBarPresenter>();
                    Assert.True(Program.RunUntil(() => bar.State.Value.HasHeadset));
                    bar.Dispatch(new global::App.Ui.ButtonsBar.ButtonsBarIntent.TVVRValue());
                    // Counts SkipTransactionObservable events of the playing tour; exactly one
                    // skip after two presses means only one press moved the player.
                    var skips = 0;
                    container.Resolve<global::Domain.UseCases.CoreCases.GetLaunchedTour>().Observe().OfType<TourLaunchStatus, TourLaunchStatus.Playing>()
                        .Subscribe(playing => playing.TourObject.SkipTransactionObservable.Subscribe(_ => skips++));
                    container.Resolve<global::Domain.UseCases.CoreCases.LaunchTour>().Execute(501, 1000, new global::Core.TourBuilder.SkyboxPoint(1, Quaternion.identity));
                    Assert.True(Program.RunUntil(() => Texts("ControlPlayerView").Contains("Hall")));
                    // Gets the right controller's UI press action by reflection from
                    // PrimaryInput's private rightController and that object's private
                    // actionPressUI field.
                    var trigger = Field<UnityEngine.InputSystem.InputActionReference>(Field<object>(Object.FindObjectOfType<global::App.VR.PrimaryInput>(), "rightController"), "actionPressUI").action;
                    // Aims the right hand with yaw 90 and the given pitch, where Euler's negated x
                    // makes positive pitch point up: 90 aims straight up and -20 aims 20 degrees
                    // down. It then presses and releases the trigger, waiting out 200 after each
                    // edge, because RunUntil with a false condition only runs frames until its
                    // limit.
                    void Press(float pitch)
                    {
                        UnityEngine.XR.Headset.Turn(UnityEngine.XR.XRNode.RightHand, Quaternion.Euler(-pitch, 90f, 0f));
                        trigger.Set(true);
                        Program.RunUntil(() => false, 200);
                        trigger.Set(false);
                        Program.RunUntil(() => false, 200);
                    }
                    Press(90f);
                    Press(-20f);
                    // Only the downward press may move the player, ending at Living room with a
                    // single skip.
                    Assert.True(Program.RunUntil(() => Texts("ControlPlayerView").Contains("Living room")));
                    Assert.Equal(1, skips);
                }
                finally
                {
                    UnityEngine.XR.Headset.Switch(false);
                }
            }, () =>
            {
                // Runs through the configure action, enabling teleport with a distance of 8 for
                // this test.
                Cfg.Teleport.Set(true);
                Cfg.TeleportDistance.Set(8f);
            });
        }

        [Fact]
        public void ADestroyedTourInteractableTakesNoOverlayColliders()
        {
            StartProgram((container, _) =>
            {
                // Creates and injects a tour interactable, lets frames run for 100 and destroys it
                // before any tour exists. Moving the launched tour afterwards must leave the
                // destroyed component's colliders list empty.
                var interactable = new GameObject("interactable").AddComponent<global::App.VR.XRTourInteractable>();
                container.InjectGameObject(interactable.gameObject);
                Program.RunUntil(() => false, 100);
                Object.Destroy(interactable.gameObject);
                global::Core.ITourObject tour = null;
                container.Resolve<global::Domain.UseCases.CoreCases.GetLaunchedTour>().Observe().OfType<TourLaunchStatus, TourLaunchStatus.Playing>().Subscribe(playing => tour = playing.TourObject);
                container.Resolve<global::Domain.UseCases.CoreCases.LaunchTour>().Execute(501, 1000);
                Assert.True(Program.RunUntil(() => Texts("ControlPlayerView").Contains("Hall")));
                // Moving right from the Hall must reach the Living room point.
                tour.MoveTowards.OnNext(Vector3.right);
                Assert.True(Program.RunUntil(() => Texts("ControlPlayerView").Contains("Living room")));
                Assert.Empty(interactable.colliders);
            });
        }

        /// <summary>
        /// Reads a private instance field by name through reflection; a wrong name makes GetField
        /// return null, so GetValue throws and the test fails.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T) owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(owner);

        [Fact]
        public void TheSavedVolumeReachesTheListenerAtStart()
        {
            // The listener volume is reset to 1 first, because AudioListener.volume is static and
            // survives earlier tests. A saved volume of 30 must then reach the listener as 0.3,
            // within 0.001.
            AudioListener.volume = 1f;
            StartProgram((_, _) => Assert.True(Program.RunUntil(() => Mathf.Abs(AudioListener.volume - 0.3f) < 0.001f, 3000)),
                () => Cfg.Volume.Set(30));
        }

        [Fact]
        public void TheProgramStartsOnTheLobbyWithThePortfolioFromTheServer()
        {
            StartProgram((container, _) =>
            {
                Assert.True(Program.RunUntil(() => Texts("FolderView").Contains("Maple Cottage")));
                Assert.Contains("Harbour View Residences", Texts("FolderView"));
                // All four lobby views must be among the open views, which may hold others; the
                // player navigator must not be open.
                Assert.Subset(OpenViews().ToHashSet(), new[] {"LobbyNavigator", "FolderView", "TabEstatesView", "ButtonsBarView"}.ToHashSet());
                Assert.DoesNotContain("TourPlayerNavigator", OpenViews());
            });
        }
    }
}
