/*
 * Builds the application's object graph at startup as a Zenject MonoInstaller. It first loads
 * localization and configuration, migrates the on-disk cache and opens the cache database. It then
 * constructs repositories, use cases and UI interactors by hand and registers them in the
 * container. Many objects are shared on purpose: one Database backs every cache type, one
 * launch-status holder links the launch, query and stop use cases, and one display-mode repository
 * and one settings use case feed several interactors. Each object is built from ones created above
 * it, so statement order matters. Any exception during installation is logged and the application
 * quits with exit code 1.
 */
using System;
using System.Collections.Generic;
using App.Gateways;
using App.Gateways.TourLauncher;
using App.Presentation;
using App.Ui.ButtonsBar;
using App.Ui.MinimapMarker;
using App.Ui.Notice;
using App.Ui.Update;
using Core.TourModules.ActionModule;
using Core.TourModules.OverlayModule;
using Core.TourModules.ShadowModule;
using Domain.Contracts;
using Domain.Contracts.Cache;
using Domain.Contracts.Legacy;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.ActionCases;
using Domain.UseCases.AuthCases;
using Domain.UseCases.CachingCases;
using Domain.UseCases.CoreCases;
using Domain.UseCases.EstateCases;
using Domain.UseCases.TourCases;
using SharedGateways;
using SharedGateways.Cache;
using SharedGateways.Core;
using SharedGateways.Database;
using SharedGateways.Migrator;
using SharedGateways.PreviewImage;
using SharedGateways.TourLaunch;
using UiKit.Action;
using UiKit.Action.Popup;
using UiKit.Action.Sound;
using UiKit.Action.ToggleOverlay;
using UiKit.Action.Video;
using UiKit.Auth;
using UiKit.Block;
using UiKit.CamBox;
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
using UiKit.OpenDownloadManager;
using UiKit.Overlay;
using UiKit.Overlay.OverlayTooltip.UI;
using UiKit.Overlay.OverlayTooltip.World;
using UiKit.PhysicsRegularDollhouse;
using UiKit.Reticle;
using UiKit.Settings;
using UiKit.Shadow;
using UiKit.TabEstates;
using UiKit.Toast;
using UiKit.VR;
using UiKit.WorldHighlighting;
using UniRx;
using UnityEngine;
using Zenject;

using LaunchTour = Domain.UseCases.CoreCases.LaunchTour;
using GetLaunchedTour = Domain.UseCases.CoreCases.GetLaunchedTour;
using StopLaunchedTour = Domain.UseCases.CoreCases.StopLaunchedTour;

namespace CompositionRoot
{
    /// <summary>
    /// Zenject calls InstallBindings while the project context is set up. The serialized fields
    /// must be assigned in the Unity inspector, because they are passed straight into the tour
    /// launcher and the button bar.
    /// </summary>
    public class ProjectDiInstaller : MonoInstaller
    {
        /// <summary>
        /// Becomes the root transform given to CacheSupportTourLauncher. The two eye transforms
        /// below go to the same launcher.
        /// </summary>
        [SerializeField] private Transform rootTranfsormForTour;
        /// <summary>
        /// Used twice: passed into ButtonsBarInteractor, and bound in the container so other
        /// consumers resolve this same scene object.
        /// </summary>
        [SerializeField] private UltimateUiController ultUi;
        [SerializeField] private Transform leftEye;
        [SerializeField] private Transform rightEye;

        /// <summary>
        /// ApiClientType and ApiVersion are sent to ServerApiImpl together with the application
        /// version and the configured language.
        /// </summary>
        private const string ApiClientType = "windowsplayer";
        private const string ApiVersion = "2.0";
        /// <summary>
        /// Lower bound for the configured frame rate. Only a value strictly above it is applied:
        /// Fps 60 sets targetFrameRate to 60, while 30 or 24 leaves Unity's default.
        /// </summary>
        private const int MinimalFrameRate = 30;

        public override void InstallBindings()
        {
            // Wraps the whole installation, so a failure at any step ends in the catch block that
            // quits the application.
            try
            {
#pragma warning disable CS0618 // Type or member is obsolete
                // Localization.Init runs before Configuration.Load. Configuration must be loaded
                // before any Configuration.Value read below, because the language, frame rate and
                // API domain all come from it.
                Localization.Init();
                Configuration.Load(new JsonConverter<Dictionary<Cfg, object>>(), new JsonSerializer());
                // A failure while loading the configured language, such as a missing language
                // file, falls back to the default localization instead of aborting startup.
                try
                {
                    Localization.Load(Configuration.Value<string>(Cfg.Lang));
                }
                catch (Exception)
                {
                    Localization.LoadDefault();
                }
                // Reads the Fps setting again for the assignment. Both reads use the same key, so
                // the checked value and the applied value match.
                if (Configuration.Value<int>(Cfg.Fps) > MinimalFrameRate)
                {
                    Application.targetFrameRate = Configuration.Value<int>(Cfg.Fps);
                }
                // Migration runs before the Database below is opened, so the database sees the
                // cache folder in its migrated layout.
                CacheMigrator.Execute();
#pragma warning restore CS0618 // Type or member is obsolete

                // The base URI ends with a slash so it names the cache folder as a directory.
                // Under standard URI resolution, relative paths against it stay inside the folder
                // instead of replacing its last segment.
                var database = new Database();
                database.Open(new Uri(AppPath.Cache + "/", UriKind.Absolute));
                
                // One instance is registered under four types. AsCached makes every one of these
                // contracts resolve to the same already-open database.
                Container.Bind(typeof(Database),
                                typeof(ITourCacheRecord),
                                typeof(ICacheLinker),
                                typeof(ICacheDatabase))
                .FromInstance(database)
                .AsCached();

                // All four typed caches wrap the same database. Texture, string and binary caches
                // are reused later by the asset accessor; the binary cache also goes to tour
                // persistence and video actions.
                var textureCache = new TextureCache(database);
                var stringCache = new StringCache(database);
                var tourMetaCache = new TourMetaCache(database);
                var binaryCache = new BinaryCache(database);

                // GetPreviewImageUseCase is bound here but used by nothing else in this installer.
                Container
                    .Bind<GetPreviewImageUseCase>()
                    .FromInstance(new GetPreviewImageUseCase(textureCache))
                        .AsSingle();

                // imaginaryDatabase combines the tour meta cache with the database and is shared
                // by the estates, tour meta and tours repositories. All three therefore read and
                // write the same store.
                var imaginaryDatabase = new ImaginaryDatabase(tourMetaCache, database);
                var estatesRepository = new EstatesRepositoryImpl(imaginaryDatabase);
                var hierarchyRepository = new HierarchyRepositoryImpl();
                // The client is built from configuration values, the constants above and the
                // running application's version. It is shared by refresh, login, downloading,
                // launching, update checks and the shadow interactor.
                var serverApi = new ServerApiImpl(
                    Configuration.Value<string>(Cfg.ApiDomain),
                    ApiClientType,
                    Application.version,
                    ApiVersion,
                    Configuration.Value<string>(Cfg.Lang));
                var tourMetaRepository = new TourMetaRepository(imaginaryDatabase);
                var toursRepository = new ToursRepositoryImpl(imaginaryDatabase);
                // Combines the database, binary cache and tours repository. Only ActualDownloading
                // receives it.
                var tourPersistenceHandle = new TourPersistenceHandleImpl(database, binaryCache, toursRepository);

                var credentialsRepository = new CredentialsRepositoryImpl();

                var getCredentialsUseCase = new GetCredentials(credentialsRepository);
                // Gathers tours, estates and hierarchy data from the server using the stored
                // credentials. The same instance is used by both the folder and tab-estates
                // interactors.
                var refreshDataRenameMePleaseUseCase = new RefreshDataRenameMePlease(
                    toursRepository,
                    estatesRepository,
                    hierarchyRepository,
                    serverApi,
                    credentialsRepository
                    );
                var loginUseCase = new Login(serverApi, credentialsRepository);
                
                // Logout clears or uses credentials, hierarchy and tours repositories. It is
                // reached through the folder and logout interactors.
                var logoutUseCase = new Logout(credentialsRepository,
                    hierarchyRepository,
                    toursRepository);

                // Shared by downloading, the download manager, the open-download-manager button
                // and the folder view, so badge updates come from one source.
                var getTourBadgeChangesUseCase = new GetTourBadgeChanges(hierarchyRepository, toursRepository);
                Container
                    .Bind<GetTourBadgeChanges>()
                    .FromInstance(getTourBadgeChangesUseCase)
                        .AsSingle();

                var cancelTourDownloading = new CancelTourDownloading(toursRepository);
                Container
                    .Bind<CancelTourDownloading>()
                    .FromInstance(cancelTourDownloading)
                        .AsSingle();

                // The same database object fills three constructor parameters of DeleteTour.
                var deleteTourUseCase = new DeleteTour(toursRepository, database, database, database);
                Container
                    .Bind<DeleteTour>()
                    .FromInstance(deleteTourUseCase)
                        .AsSingle();

                // The scheduler is used only by DownloadTour, which also gets DeleteTour and the
                // worker that does the actual transfer.
                var scheduleSystem = new ScheduleSystemImpl();
                var actialDownloading = new ActualDownloading(
                    tourPersistenceHandle,
                    serverApi,
                    tourMetaRepository,
                    toursRepository,
                    getTourBadgeChangesUseCase,
                    getCredentialsUseCase
                );
                var downloadTourUseCase = new DownloadTour(
                    scheduleSystem,
                    toursRepository,
                    actialDownloading,
                    deleteTourUseCase);
                Container
                    .Bind<DownloadTour>()
                    .FromInstance(downloadTourUseCase)
                        .AsSingle();

                var getPortfolioEstatesUseCase = new GetPortfolioEstates(estatesRepository, hierarchyRepository);
                Container
                    .Bind<GetPortfolioEstates>()
                    .FromInstance(getPortfolioEstatesUseCase)
                        .AsSingle();

                var getUserEstatesUseCase = new GetUserEstates(estatesRepository, hierarchyRepository, credentialsRepository);
                Container
                    .Bind<GetUserEstates>()
                    .FromInstance(getUserEstatesUseCase)
                        .AsSingle();

                var getToursOfEstate = new GetToursOfEstate(toursRepository, hierarchyRepository);
                Container
                    .Bind<GetToursOfEstate>()
                    .FromInstance(getToursOfEstate)
                        .AsSingle();

                // The accessor reads textures, binaries and strings from the cache. It is bound in
                // the container and handed to the tour launcher, which loads tour assets through
                // it.
                var accessor = new CacheSupportAssetAccessor(
                    textureCache,
                    binaryCache,
                    stringCache);
                Container
                    .Bind<CacheSupportAssetAccessor>()
                    .FromInstance(accessor)
                        .AsSingle();

                // NonLazy asks Zenject to resolve the binding when the container finishes
                // installing rather than on first request. The instance is also passed by hand to
                // the launcher, button bar, goto action and notice interactors.
                var displayModeRepository = new DisplayModeRepository();
                Container.Bind<IDisplayModeRepository>()
                    .FromInstance(displayModeRepository)
                        .AsSingle()
                    .NonLazy();

                // Passed to the launcher as the initial yaw of a room.
                const float roomInitialYaw = 40f;
                // These controllers are created once and handed both to the launcher and to
                // UI-side objects. Overlay goes to OverlayInteractor, action goes through
                // ExecuteActionUseCase to every action interactor, and shadow goes to
                // ShadowInteractor, so the UI drives the same controllers the launched tour uses.
                var overlayController = new OverlayController();
                var actionController = new ActionController();
                var executeAction = new ExecuteActionUseCase(actionController);
                var shadowController = new ShadowController();

                // displayModeRepository fills two parameters, apparently for two roles of the same
                // object. The launcher is shared by LaunchTour, StopLaunchedTour and
                // LoadingInteractor.
                var launcher = new CacheSupportTourLauncher(
                    accessor,
                    rootTranfsormForTour,
                    leftEye,
                    rightEye,
                    roomInitialYaw,
                    displayModeRepository,
                    displayModeRepository,
                    overlayController,
                    actionController,
                    shadowController
                );
                // The single status holder connects LaunchTour, which records the launched tour,
                // with GetLaunchedTour and StopLaunchedTour, which read and clear it.
                var tourLaunchStatusHolder = new TourLaunchStatusHolder();
                var launchTourUseCase = new LaunchTour(
                    launcher,
                    tourMetaRepository,
                    tourLaunchStatusHolder,
                    serverApi,
                    credentialsRepository
                );
                // GetLaunchedTour below is injected into most in-tour interactors: minimap, toast,
                // cam box, overlay, tooltips, actions, dollhouse and shadow.
                Container.BindInstance<LaunchTour>(launchTourUseCase).AsSingle();

                var getLaunchedTourUseCase = new GetLaunchedTour(tourLaunchStatusHolder);
                Container.BindInstance<GetLaunchedTour>(getLaunchedTourUseCase).AsSingle();

                var stopLaunchedTourUseCase = new StopLaunchedTour(
                    launcher,
                    tourLaunchStatusHolder
                );
                Container.BindInstance<StopLaunchedTour>(stopLaunchedTourUseCase).AsSingle();

                // Wraps download, cancel, delete and badge use cases behind one interface for the
                // download manager UI.
                var downloadManagerInteractor = new DownloadManagerInteractor(
                    downloadTourUseCase,
                    cancelTourDownloading,
                    deleteTourUseCase,
                    getTourBadgeChangesUseCase);
                Container.Bind<IDownloadManagerInteractor>()
                    .FromInstance(downloadManagerInteractor)
                        .AsSingle()
                    .NonLazy();

                // One SettingsUseCase is shared by the settings, button bar, overlay and volume
                // interactors, so a setting changed in one is visible to the others.
                var settingsUseCase = new SettingsUseCase();
                var settingsInteractor = new SettingsInteractor(settingsUseCase);
                Container.Bind<ISettingsInteractor>()
                    .FromInstance(settingsInteractor)
                        .AsSingle()
                    .NonLazy();

                // Needs only badge changes, presumably to show pending download indicators on the
                // button.
                var openDownloadManager = new OpenDownloadManagerInteractor(
                    getTourBadgeChangesUseCase);
                Container.Bind<IOpenDownloadManagerInteractor>()
                    .FromInstance(openDownloadManager)
                        .AsSingle()
                    .NonLazy();

                // The same TabEstatesUseCase instance goes to both FolderInteractor and
                // TabEstatesInteractor, so the two share tab state.
                var tabEstatesUseCase = new TabEstatesUseCase(true);
                // The folder interactor collects the estate, tour and download use cases. It is
                // also used at the end of installation to restore downloads.
                var folderInteractor = new FolderInteractor(
                    getUserEstatesUseCase,
                    getPortfolioEstatesUseCase,
                    refreshDataRenameMePleaseUseCase,
                    logoutUseCase,
                    tabEstatesUseCase,
                    getToursOfEstate,
                    getTourBadgeChangesUseCase,
                    deleteTourUseCase,
                    downloadTourUseCase,
                    cancelTourDownloading
                );
                Container.Bind<IFolderInteractor>()
                    .FromInstance(folderInteractor)
                        .AsSingle()
                    .NonLazy();

                var blockInteractor = new BlockInteractor(deleteTourUseCase);
                Container.Bind<IBlockInteractor>()
                    .FromInstance(blockInteractor)
                        .AsSingle()
                    .NonLazy();

                var tabEstatesInteractor = new TabEstatesInteractor(
                    refreshDataRenameMePleaseUseCase, tabEstatesUseCase);
                Container.Bind<ITabEstatesInteractor>()
                    .FromInstance(tabEstatesInteractor)
                        .AsSingle()
                    .NonLazy();

                // LaunchByIdInteractor receives only the regex extractor here.
                var tourIdRegexExtractor = new TourIdRegexExtractor();
                var launchByCodeInteractor = new LaunchByIdInteractor(tourIdRegexExtractor);
                Container.Bind<ILaunchByIdInteractor>()
                    .FromInstance(launchByCodeInteractor)
                        .AsSingle()
                    .NonLazy();

                // Login and credential lookup share credentialsRepository with the logout
                // interactor below.
                var authInteractor = new AuthInteractor(loginUseCase, getCredentialsUseCase);
                Container.Bind<IAuthInteractor>()
                    .FromInstance(authInteractor)
                        .AsSingle()
                    .NonLazy();

                var logoutInteractor = new LogoutInteractor(logoutUseCase, getCredentialsUseCase);
                Container.Bind<ILogoutInteractor>()
                    .FromInstance(logoutInteractor)
                        .AsSingle()
                    .NonLazy();

                // Toasts are driven by the currently launched tour.
                var toastTourUseCase = new ToastTourUseCase(
                    getLaunchedTourUseCase);
                var toastInteractor = new ToastInteractor(toastTourUseCase);
                Container.Bind<IToastInteractor>()
                    .FromInstance(toastInteractor)
                        .AsSingle()
                    .NonLazy();

                // The loading interactor observes the same launcher that LaunchTour and
                // StopLaunchedTour use.
                var loadingInteractor = new LoadingInteractor(launcher);
                Container.Bind<ILoadingInteractor>()
                    .FromInstance(loadingInteractor)
                        .AsSingle()
                    .NonLazy();

                // The minimap combines the launched tour with sub-use cases for image type (fixed
                // to Small), floor and texture URI.
                var minimapUseCase = new MinimapUseCase(
                    getLaunchedTourUseCase,
                    new MinimapImageTypeUseCase(MinimapImageType.Small),
                    new MinimapFloorUseCase(),
                    new MinimapTextureUriUseCase()
                );
                var minimapInteractor = new MinimapInteractor(minimapUseCase);
                Container.Bind<IMinimapInteractor>()
                    .FromInstance(minimapInteractor)
                        .AsSingle()
                    .NonLazy();

                var minimapMarkerPositionUseCase = new MinimapMarkerPositionUseCase(getLaunchedTourUseCase);
                var minimapMarkerRotationDesktopUseCase = new MinimapMarkerRotationDesktopUseCase(getLaunchedTourUseCase);
                // Click, position and desktop rotation of the minimap marker all depend on the
                // launched tour.
                var minimapMarkerInteractor = new MinimapMarkerInteractor(
                    new MinimapMarkerClickUseCase(getLaunchedTourUseCase),
                    minimapMarkerPositionUseCase,
                    minimapMarkerRotationDesktopUseCase
                );
                Container
                    .Bind<IMinimapMarkerInteractor>()
                    .FromInstance(minimapMarkerInteractor)
                        .AsSingle();

                var controlPlayerUseCase = new ControlPlayerUseCase(getLaunchedTourUseCase);
                var controlPlayerInteractor = new ControlPlayerInteractor(controlPlayerUseCase);
                Container.Bind<IControlPlayerInteractor>()
                    .FromInstance(controlPlayerInteractor)
                        .AsSingle()
                    .NonLazy();

                // Unlike most bindings, Zenject constructs FadeInteractor itself and fills its
                // constructor from the container's bindings. The same applies to the reticle and
                // highlighting interactors below.
                Container.Bind<IFadeInteractor>()
                    .To<FadeInteractor>()
                    .AsSingle();

                // The update check runs from the interactor through AppUpdateUseCase and
                // UpdateInfoRepository down to serverApi.
                var update = new UpdateInteractor(
                    new AppUpdateUseCase(
                        new UpdateInfoRepository(serverApi)
                    )
                );
                Container.Bind<IUpdateInteractor>()
                    .FromInstance(update)
                        .AsSingle();

                var camBoxInteractor = new CamBoxInteractor(getLaunchedTourUseCase);
                Container.Bind<ICamBoxInteractor>()
                    .FromInstance(camBoxInteractor)
                        .AsSingle()
                    .NonLazy();

                // displayModeRepository is passed for two parameters. ultUi is the serialized
                // scene controller.
                var buttonsBarInteractor = new ButtonsBarInteractor(
                    displayModeRepository,
                    displayModeRepository,
                    ultUi,
                    settingsUseCase
                );
                Container
                    .Bind<IButtonsBarInteractor>()
                    .FromInstance(buttonsBarInteractor)
                        .AsSingle();

                // One DollhouseUseCase is shared by the overlay and dollhouse interactors.
                var dollhouseUseCase = new DollhouseUseCase(
                    getLaunchedTourUseCase);
                // The overlay interactor combines the controller shared with the launcher,
                // dollhouse state, settings, action execution and the launched tour.
                var overlayInteractor = new OverlayInteractor(
                    overlayController,
                    dollhouseUseCase,
                    settingsUseCase,
                    executeAction,
                    getLaunchedTourUseCase);
                Container
                    .Bind<IOverlayInteractor>()
                    .FromInstance(overlayInteractor)
                        .AsSingle();

                // UI-space and world-space tooltips each get their own interactor, both reading
                // the launched tour.
                var overlayTooltipUiInteractor = new OverlayTooltipUIInteractor(getLaunchedTourUseCase);
                Container
                    .Bind<IOverlayTooltipUIInteractor>()
                    .FromInstance(overlayTooltipUiInteractor)
                        .AsSingle();

                var overlayTooltipWorldInteractor = new OverlayTooltipWorldInteractor(getLaunchedTourUseCase);
                Container
                    .Bind<IOverlayTooltipWorldInteractor>()
                    .FromInstance(overlayTooltipWorldInteractor)
                        .AsSingle();

                Container.Bind<IReticleTVInteractor>()
                    .To<ReticleTVInteractor>()
                    .AsSingle();

                Container.Bind<IHighlightingInteractor>()
                    .To<HighlightingInteractor>()
                    .AsSingle();

                Container.Bind<IWorldHighlightingInteractor>()
                    .To<WorldHighlightingInteractor>()
                    .AsSingle();

                // TourPointUseCase is bound as a concrete type rather than behind an interface.
                Container.Bind<TourPointUseCase>()
                    .FromInstance(new TourPointUseCase(getLaunchedTourUseCase))
                        .AsSingle();

                var actionHrefInteractor = new ActionHrefInteractor(executeAction);
                var actionGotoInteractor = new ActionGotoInteractor(executeAction, getLaunchedTourUseCase, displayModeRepository);
                // The tour action interactor can stop the launched tour through the same
                // StopLaunchedTour instance used by ExitTourInteractor.
                Container
                    .Bind<IActionTourInteractor>()
                    .FromInstance(new ActionTourInteractor(executeAction, stopLaunchedTourUseCase, getLaunchedTourUseCase))
                        .AsSingle();

                var actionPopupInteractor = new ActionPopupInteractor(executeAction);
                Container
                    .Bind<IActionPopupInteractor>()
                    .FromInstance(actionPopupInteractor)
                        .AsSingle();

                var actionSoundInteractor = new ActionSoundInteractor(executeAction, getLaunchedTourUseCase);
                Container
                    .Bind<IActionSoundInteractor>()
                    .FromInstance(actionSoundInteractor)
                        .AsSingle();

                // Video actions also get binaryCache, so their media can be read from the local
                // cache.
                var actionVideoInteractor = new ActionVideoInteractor(executeAction, getLaunchedTourUseCase, binaryCache);
                Container
                    .Bind<IActionVideoInteractor>()
                    .FromInstance(actionVideoInteractor)
                        .AsSingle();

                var toggleOverlayInteractor = new ToggleOverlayInteractor(executeAction);
                Container
                    .Bind<IToggleOverlayInteractor>()
                    .FromInstance(toggleOverlayInteractor)
                        .AsSingle();

                // Volume is read and changed through the shared settings use case.
                var volumeInteractor = new VolumeInteractor(settingsUseCase);
                Container
                    .Bind<IVolumeInteractor>()
                    .FromInstance(volumeInteractor)
                        .AsSingle();

                // Notices depend on the display mode and can execute actions.
                var noticeInteractor = new NoticeInteractor(
                    displayModeRepository,
                    executeAction);
                Container
                    .Bind<INoticeInteractor>()
                    .FromInstance(noticeInteractor)
                        .AsSingle();

                // Exiting reuses StopLaunchedTour, so it clears the shared launch status the same
                // way tour actions do.
                var exitTourInteractor = new ExitTourInteractor(stopLaunchedTourUseCase);
                Container
                    .Bind<IExitTourInteractor>()
                    .FromInstance(exitTourInteractor)
                        .AsSingle();

                var physicsRegularDollhouseInteractor = new PhysicsRegularDollhouseInteractor(getLaunchedTourUseCase);
                Container
                    .Bind<IPhysicsRegularDollhouseInteractor>()
                    .FromInstance(physicsRegularDollhouseInteractor)
                        .AsSingle();

                // The shadow interactor uses the controller shared with the launcher, plus the
                // launched tour and the server client.
                var shadowInteractor = new ShadowInteractor(shadowController, getLaunchedTourUseCase, serverApi);
                Container
                    .Bind<IShadowInteractor>()
                    .FromInstance(shadowInteractor)
                        .AsSingle();

                var dollhouseInteractor = new DollhouseInteractor(dollhouseUseCase);
                Container
                    .Bind<IDollhouseInteractor>()
                    .FromInstance(dollhouseInteractor)
                        .AsSingle();

                // Binds the serialized scene object so consumers resolve the inspector-assigned
                // controller.
                Container
                    .Bind<UltimateUiController>()
                    .FromInstance(ultUi)
                        .AsSingle();

                // Runs last, after every binding exists, and synchronously inside InstallBindings.
                // An exception here also goes to the catch block and quits.
                folderInteractor.RestoreDownloadingTours();
            }
            catch (Exception exc)
            {
                // Logs a fixed message and the exception itself, then quits with a non-zero exit
                // code. In the Unity editor Application.Quit is ignored, so play mode keeps
                // running with partial bindings.
                Debug.LogError("Something went wrong while bindings installation");
                Debug.LogException(exc);
                Application.Quit(1);
            }
        }
    }

    /// <summary>
    /// No-op IUpdateInteractor. Its observable never emits or completes, and every command does
    /// nothing.
    /// </summary>
    public class UpdateInteractorStub : IUpdateInteractor
    {
        public IObservable<Either<CheckUpdateProblem, UpdateInfo>> UpdateAsObservable() =>
            Observable.Never<Either<CheckUpdateProblem, UpdateInfo>>();

        public void CheckForUpdate() { }

        public void Update(string url) { }

        public void Skip() { }
    }

    /// <summary>
    /// ILoadingInteractor whose interruption stream never emits, so no interruption is ever
    /// reported.
    /// </summary>
    public class LoadingInteractorStub : ILoadingInteractor
    {
        public IObservable<bool> InterruptionObservable() => Observable.Never<bool>();
    }
}
