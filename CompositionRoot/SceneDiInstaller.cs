/*
 * Registers the scene's bindings in its Zenject container when InstallBindings runs. It binds the
 * inspector-set scene objects as fixed instances, the navigators behind their interfaces, then
 * each presenter as a single shared instance. Most presenters are built on first request; five are
 * marked NonLazy instead. The view provider is handed this same container.
 */
using App.Ui.ButtonsBar;
using App.Ui.Navigator;
using App.Ui.Notice;
using App.Ui.Update;
using App.VR;
using UiKit.Action.Popup;
using UiKit.Action.Sound;
using UiKit.Action.ToggleOverlay;
using UiKit.Action.Video;
using UiKit.Auth;
using UiKit.Block;
using UiKit.ControlPlayer;
using UiKit.Dollhouse;
using UiKit.DownloadManager;
using UiKit.ExitTour;
using UiKit.Fade;
using UiKit.Folder;
using UiKit.Highlighting;
using UiKit.LaunchById;
using UiKit.Loading;
using UiKit.Logout;
using UiKit.Minimap;
using UiKit.MinimapMarker;
using UiKit.Navigator;
using UiKit.OpenDownloadManager;
using UiKit.Overlay;
using UiKit.Overlay.OverlayTooltip.UI;
using UiKit.Overlay.OverlayTooltip.World;
using UiKit.Reticle;
using UiKit.Settings;
using UiKit.Shadow;
using UiKit.TabEstates;
using UiKit.Toast;
using UiKit.Utils;
using UiKit.Utils.DumbTransform;
using UiKit.ViewController;
using UiKit.WorldHighlighting;
using UnityEngine;
using Zenject;

namespace CompositionRoot
{
    /// <summary>
    /// Binds what the scene's views and navigators inject and ProjectDiInstaller does not: the UI
    /// controller over the view prefabs, the scene's objects, and one presenter per screen, shared
    /// by every view that shows it.
    /// </summary>
    public class SceneDiInstaller : MonoInstaller
    {
        /// <summary>
        /// The view prefabs, handed to the view provider below.
        /// </summary>
        [SerializeField] private ViewProviderScriptableObject views;
        [SerializeField] private CameraMarker cameraMarker;
        [SerializeField] private LobbyNavigator lobbyNavigator;
        [SerializeField] private TourPlayerNavigator tourPlayerNavigator;
        [SerializeField] private TourInput tourInput;
        [SerializeField] private DumbTransformAlignMarkerPosition markerPosition;
        [SerializeField] private DumbTransformAlignMarkerRotation markerRotation;

        public override void InstallBindings()
        {
            // One UIController, built here over a provider given this container and the views
            // asset.
            Container.Bind<UIController>().FromInstance(new UIController(new InstantiatesViewProvider(Container, views))).AsSingle();
            Container.Bind<CameraMarker>().FromInstance(cameraMarker).AsSingle();
            // Bound by interface, so injectors ask for ILobbyNavigator or ITourPlayerNavigator,
            // not the concrete types.
            Container.Bind<ILobbyNavigator>().FromInstance(lobbyNavigator).AsSingle();
            Container.Bind<ITourPlayerNavigator>().FromInstance(tourPlayerNavigator).AsSingle();
            // Scene objects bound as instances, so every injector gets the same object rather than
            // a new one.
            Container.Bind<TourInput>().FromInstance(tourInput).AsSingle();
            Container.Bind<DumbTransformAlignMarkerPosition>().FromInstance(markerPosition).AsSingle();
            // Marker position and rotation are bound as two separate types, so each can be
            // injected alone.
            Container.Bind<DumbTransformAlignMarkerRotation>().FromInstance(markerRotation).AsSingle();

            // AsSingle makes one presenter per type in this container, built when first injected,
            // so every view that injects it shares the same state.
            Container.Bind<AuthPresenter>().AsSingle();
            Container.Bind<LogoutPresenter>().AsSingle();
            Container.Bind<TabEstatesPresenter>().AsSingle();
            Container.Bind<FolderPresenter>().AsSingle();
            Container.Bind<DownloadManagerPresenter>().AsSingle();
            Container.Bind<OpenDownloadManagerPresenter>().AsSingle();
            Container.Bind<SettingsPresenter>().AsSingle();
            Container.Bind<LaunchByIdPresenter>().AsSingle();
            Container.Bind<BlockPresenter>().AsSingle();
            Container.Bind<FadePresenter>().AsSingle();
            Container.Bind<ToastPresenter>().AsSingle();
            Container.Bind<UpdatePresenter>().AsSingle();
            Container.Bind<ButtonsBarPresenter>().AsSingle();
            Container.Bind<VolumeSliderPresenter>().AsSingle();
            Container.Bind<LoadingPresenter>().AsSingle();
            // Made with the scene, so they see what the tour publishes at launch.
            Container.Bind<MinimapPresenter>().AsSingle().NonLazy();
            Container.Bind<MinimapMarkerPresenter>().AsSingle().NonLazy();
            Container.Bind<ControlPlayerPresenter>().AsSingle().NonLazy();
            Container.Bind<ActionSoundPresenter>().AsSingle().NonLazy();
            Container.Bind<ActionVideoPresenter>().AsSingle().NonLazy();
            // Back to lazy binding: these are created on first injection.
            Container.Bind<ReticleTVPresenter>().AsSingle();
            Container.Bind<OverlayPresenter>().AsSingle();
            Container.Bind<OverlayTooltipUIPresenter>().AsSingle();
            Container.Bind<OverlayTooltipWorldPresenter>().AsSingle();
            Container.Bind<HighlightingPresenter>().AsSingle();
            Container.Bind<WorldHighlightingPresenter>().AsSingle();
            Container.Bind<ActionPopupPresenter>().AsSingle();
            Container.Bind<ToggleOverlayPresenter>().AsSingle();
            Container.Bind<NoticePresenter>().AsSingle();
            Container.Bind<ExitTourPresenter>().AsSingle();
            Container.Bind<ShadowPresenter>().AsSingle();
            // A presenter bound in neither installer cannot be resolved, and injecting it fails.
            Container.Bind<DollhousePresenter>().AsSingle();
        }
    }
}
