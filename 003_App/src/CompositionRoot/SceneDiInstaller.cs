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
        [SerializeField] private ViewProviderScriptableObject views;
        [SerializeField] private CameraMarker cameraMarker;
        [SerializeField] private LobbyNavigator lobbyNavigator;
        [SerializeField] private TourPlayerNavigator tourPlayerNavigator;
        [SerializeField] private TourInput tourInput;
        [SerializeField] private DumbTransformAlignMarkerPosition markerPosition;
        [SerializeField] private DumbTransformAlignMarkerRotation markerRotation;

        public override void InstallBindings()
        {
            Container.Bind<UIController>().FromInstance(new UIController(new InstantiatesViewProvider(Container, views))).AsSingle();
            Container.Bind<CameraMarker>().FromInstance(cameraMarker).AsSingle();
            Container.Bind<ILobbyNavigator>().FromInstance(lobbyNavigator).AsSingle();
            Container.Bind<ITourPlayerNavigator>().FromInstance(tourPlayerNavigator).AsSingle();
            Container.Bind<TourInput>().FromInstance(tourInput).AsSingle();
            Container.Bind<DumbTransformAlignMarkerPosition>().FromInstance(markerPosition).AsSingle();
            Container.Bind<DumbTransformAlignMarkerRotation>().FromInstance(markerRotation).AsSingle();

            // Presenters are made with the scene, so those of the tour see what it publishes at launch.
            Container.Bind<AuthPresenter>().AsSingle().NonLazy();
            Container.Bind<LogoutPresenter>().AsSingle().NonLazy();
            Container.Bind<TabEstatesPresenter>().AsSingle().NonLazy();
            Container.Bind<FolderPresenter>().AsSingle().NonLazy();
            Container.Bind<DownloadManagerPresenter>().AsSingle().NonLazy();
            Container.Bind<OpenDownloadManagerPresenter>().AsSingle().NonLazy();
            Container.Bind<SettingsPresenter>().AsSingle().NonLazy();
            Container.Bind<LaunchByIdPresenter>().AsSingle().NonLazy();
            Container.Bind<BlockPresenter>().AsSingle().NonLazy();
            Container.Bind<FadePresenter>().AsSingle().NonLazy();
            Container.Bind<ToastPresenter>().AsSingle().NonLazy();
            Container.Bind<UpdatePresenter>().AsSingle().NonLazy();
            Container.Bind<ButtonsBarPresenter>().AsSingle().NonLazy();
            Container.Bind<VolumeSliderPresenter>().AsSingle().NonLazy();
            Container.Bind<LoadingPresenter>().AsSingle().NonLazy();
            Container.Bind<MinimapPresenter>().AsSingle().NonLazy();
            Container.Bind<MinimapMarkerPresenter>().AsSingle().NonLazy();
            Container.Bind<ControlPlayerPresenter>().AsSingle().NonLazy();
            Container.Bind<ReticleTVPresenter>().AsSingle().NonLazy();
            Container.Bind<OverlayPresenter>().AsSingle().NonLazy();
            Container.Bind<OverlayTooltipUIPresenter>().AsSingle().NonLazy();
            Container.Bind<OverlayTooltipWorldPresenter>().AsSingle().NonLazy();
            Container.Bind<HighlightingPresenter>().AsSingle().NonLazy();
            Container.Bind<WorldHighlightingPresenter>().AsSingle().NonLazy();
            Container.Bind<ActionPopupPresenter>().AsSingle().NonLazy();
            Container.Bind<ActionSoundPresenter>().AsSingle().NonLazy();
            Container.Bind<ActionVideoPresenter>().AsSingle().NonLazy();
            Container.Bind<ToggleOverlayPresenter>().AsSingle().NonLazy();
            Container.Bind<NoticePresenter>().AsSingle().NonLazy();
            Container.Bind<ExitTourPresenter>().AsSingle().NonLazy();
            Container.Bind<ShadowPresenter>().AsSingle().NonLazy();
            Container.Bind<DollhousePresenter>().AsSingle().NonLazy();
        }
    }
}
