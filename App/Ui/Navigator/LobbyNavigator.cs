/*
 * Builds the lobby screen and routes window requests. Show points the world-space estate canvas at
 * a camera and opens the lobby panels, each under a chosen canvas. The window methods turn some
 * generic view types into desktop or settings windows before they reach the UI controller. A
 * display-mode subscription keeps the estate canvas camera in step with VR mode. The two
 * LaunchTour overloads differ only in how they pick the cubemap face resolution.
 */
using App.VR;
using App.Ui.Auth;
using App.Ui.ButtonsBar;
using App.Ui.LaunchById;
using App.Ui.Loading;
using App.Ui.Minimap;
using App.Ui.Notice;
using App.Ui.Toast;
using App.Ui.Update;
using Core.TourBuilder;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.Action.Popup;
using UiKit.Action.Sound;
using UiKit.ActionVideoConnected;
using UiKit.Auth;
using UiKit.Base;
using UiKit.Block;
using UiKit.DownloadManager;
using UiKit.ExitTour;
using UiKit.Fade;
using UiKit.Folder;
using UiKit.Highlighting;
using UiKit.LaunchById;
using UiKit.Logout;
using UiKit.Minimap;
using UiKit.Navigator;
using UiKit.OpenDownloadManager;
using UiKit.Overlay;
using UiKit.Overlay.OverlayTooltip.UI;
using UiKit.Overlay.OverlayTooltip.World;
using UiKit.Reticle;
using UiKit.Settings;
using UiKit.SettingsConnected;
using UiKit.TabEstates;
using UiKit.Utils;
using UiKit.ViewController;
using UiKit.VR;
using UiKit.WorldHighlighting;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Ui.Navigator
{
    public class LobbyNavigator : BaseView, ILobbyNavigator
    {
        [SerializeField] private Transform panelCanvas;
        [SerializeField] private Transform windowCanvas;
        [SerializeField] private Transform tourEstateCanvas;
        [SerializeField] private Transform blockCanvas;
        [SerializeField] private Transform reticleCanvas;
        
        [Inject] private UIController uiController;
        [Inject] private LaunchTour launchTour;
        [Inject] private CameraMarker cameraMarker;

        [Inject] private IDisplayModeRepository displayModeRepository;
        private System.IDisposable modeSubscription;
        
        public override void Hide()
        {
        }

        public override void ClickClose()
        {
        }

        public override void Show()
        {
            // The world-space estate canvas needs a camera for input and rendering: the flat one,
            // then the one the display mode picks.
            tourEstateCanvas.gameObject.GetComponent<Canvas>().worldCamera = cameraMarker.Camera;
            // Disposes any subscription left by an earlier Show, so repeated shows do not stack
            // mode handlers.
            modeSubscription?.Dispose();
            modeSubscription = displayModeRepository.DisplayModeAsObservable().Subscribe(ChangeMode);
            // Each panel is parented to the canvas passed here; moving a panel means changing that
            // argument, not the panel.
            uiController.ShowPanel<TabEstatesView>(transform);
            uiController.ShowPanel<FadeView>(transform);
            uiController.ShowPanel<BlockView>(blockCanvas);
            uiController.ShowPanel<UpdateView>(windowCanvas);
            uiController.ShowPanel<ToastConnectedView>(transform);
            uiController.ShowPanel<ButtonsBarView>(panelCanvas);
            uiController.ShowPanel<FolderView>(tourEstateCanvas);
        }

        public void LaunchTour(int tourId)
        {
            // A launch by bare id has no stored status, so it always uses the configured target
            // face resolution.
            var textureResolution = Configuration.Value<int>(Cfg.TargetCubemapFaceResolution);
            
            launchTour.Execute(tourId, textureResolution, null);
        }
        
        public void LaunchTour(TourBadge tour)
        {
            // Offline and Deprecated tours use the texture resolution stored in their status.
            // Every other status, including a null status, which only the discard arm matches,
            // uses the configured value.
            var textureResolution = tour.PersistenceStatus switch
            {
                TourPersistenceStatus.Offline persStat => persStat.TexturesResolution,
                TourPersistenceStatus.Deprecated persStat => persStat.TexturesResolution,
                _ => Configuration.Value<int>(Cfg.TargetCubemapFaceResolution)
            };
            launchTour.Execute(tour.Id, textureResolution, null);
        }

        public void ShowWindow<T>() where T : BaseView
        {
            // Generic view types are mapped to concrete windows: auth to the desktop auth view,
            // both the download manager opener and logout to the settings window, and launch-by-id
            // to its desktop view. The redirect recurses once, because none of the targets matches
            // a branch, and then reaches the final call.
            if (typeof(T) == typeof(AuthView))
            {
                ShowWindow<AuthDesktopView>();
                return;
            }

            if (typeof(T) == typeof(OpenDownloadManagerView))
            {
                ShowWindow<SettingsConnectedView>();
                return;
            }
            
            if (typeof(T) == typeof(LogoutView))
            {
                ShowWindow<SettingsConnectedView>();
                return;
            }
            
            if (typeof(T) == typeof(LaunchByIdView))
            {
                ShowWindow<LaunchByIdDesktopView>();
                return;
            }
            
            // Types that are not redirected open directly as windows on the window canvas.
            uiController.ShowWindow<T>(windowCanvas);
        }

        public void HideWindowOrPanel<T>() where T : BaseView
        {
            // Mirrors the redirects in ShowWindow, so a view hidden by its generic type closes the
            // same concrete window that was opened for it.
            if (typeof(T) == typeof(AuthView))
            {
                HideWindowOrPanel<AuthDesktopView>();
                return;
            }
            
            if (typeof(T) == typeof(OpenDownloadManagerView))
            {
                HideWindowOrPanel<SettingsConnectedView>();
                return;
            }
            
            if (typeof(T) == typeof(LogoutView))
            {
                HideWindowOrPanel<SettingsConnectedView>();
                return;
            }
            
            if (typeof(T) == typeof(LaunchByIdView))
            {
                HideWindowOrPanel<LaunchByIdDesktopView>();
                return;
            }
                   
            uiController.HideWindowOrPanel<T>();
        }

        /// <summary>
        /// The three switch methods swap one open window for another on the window canvas, in the
        /// direction their names give.
        /// </summary>
        public void SwitchWindowsSettingsToDownloadManager()
        {
            uiController.SwitchWindows<SettingsConnectedView, DownloadManagerView>(windowCanvas);
        }
        
        public void SwitchWindowsDownloadManagerToSettings()
        {
            uiController.SwitchWindows<DownloadManagerView, SettingsConnectedView>(windowCanvas);
        }
        
        public void SwitchWindowsSettingsToAuth()
        {
            uiController.SwitchWindows<SettingsConnectedView, AuthDesktopView>(windowCanvas);
        }

        public void ApplicationQuit()
        {
            Application.Quit();
        }

        private void ChangeMode(DisplayMode displayMode)
        {
            // VR mode uses the VR camera; any other mode uses the flat camera.
            tourEstateCanvas.gameObject.GetComponent<Canvas>().worldCamera = displayMode == DisplayMode.VrMode? cameraMarker.VRCamera : cameraMarker.Camera;
        }
        
        
    }
}
