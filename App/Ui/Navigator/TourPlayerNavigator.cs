/*
 * Builds the tour-player screen. Show points the overlay canvas at a camera and keeps it in step
 * with the display mode. It then opens the buttons bar first and the tour panels after it. The
 * buttons bar is awaited because the shadow panel is parented to that bar's finish object when
 * there is one. Going back to the lobby here only stops the launched tour.
 */
using App.VR;
using App.Ui.ButtonsBar;
using App.Ui.Loading;
using App.Ui.Notice;
using Core.TourBuilder;
using Domain.UseCases.CoreCases;
using UiKit.Action.Popup;
using UiKit.Action.Sound;
using UiKit.ActionVideoConnected;
using UiKit.Base;
using UiKit.ExitTour;
using UiKit.Fade;
using UiKit.Highlighting;
using UiKit.Minimap;
using UiKit.Navigator;
using UiKit.Overlay;
using UiKit.Overlay.OverlayTooltip.UI;
using UiKit.Overlay.OverlayTooltip.World;
using UiKit.Reticle;
using UiKit.Settings;
using UiKit.Shadow;
using UiKit.Utils;
using UiKit.ViewController;
using UiKit.VR;
using UiKit.WorldHighlighting;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Ui.Navigator
{
    public class TourPlayerNavigator : BaseView, ITourPlayerNavigator
    {
        [SerializeField] private Transform panelCanvas;
        [SerializeField] private Transform overlayCanvas;
        
        [Inject] private UIController uiController;
        [Inject] private StopLaunchedTour stopTour;
        [Inject] private CameraMarker cameraMarker;

        [Inject] private IDisplayModeRepository displayModeRepository;
        private System.IDisposable modeSubscription;
        
        /// <summary>
        /// Being async void, Show returns to its caller at the first await, and any exception after
        /// that point cannot be caught by the caller. The panels after the buttons bar are not
        /// awaited.
        /// </summary>
        public override async void Show()
        {
            overlayCanvas.gameObject.GetComponent<Canvas>().worldCamera = cameraMarker.Camera;
            // Disposes the previous mode subscription so that repeated shows keep one handler.
            modeSubscription?.Dispose();
            modeSubscription = displayModeRepository.DisplayModeAsObservable().Subscribe(ChangeMode);
            var buttonsBarView = await uiController.ShowPanel<ButtonsBarView>(panelCanvas);
            uiController.ShowPanel<LoadingConnectedView>(transform);
            uiController.ShowPanel<MinimapConnectedView>(transform);
            uiController.ShowPanel<ReticleTVView>(transform);
            uiController.ShowPanel<OverlayView>(overlayCanvas);
            uiController.ShowPanel<OverlayTooltipUIView>(transform);
            uiController.ShowPanel<OverlayTooltipWorldView>(transform);
            uiController.ShowPanel<HighlightingView>(transform);
            uiController.ShowPanel<WorldHighlightingView>(transform);
            uiController.ShowPanel<ActionPopupView>(transform);
            uiController.ShowPanel<ActionSoundView>(transform);
            uiController.ShowPanel<ActionVideoConnectedView>(transform);
            uiController.ShowPanel<NoticeView>(transform);
            uiController.ShowPanel<ExitTourView>(transform);
            // Falls back to the panel canvas when the buttons bar did not load or has no finish
            // object.
            var panelParent = buttonsBarView!=null && buttonsBarView.finishObject!=null? buttonsBarView.finishObject.transform: panelCanvas;
            uiController.ShowPanel<ShadowView>(panelParent);
        }
        
        public override void Hide()
        {
        }

        public override void ClickClose()
        {
        }

        public void ToLobby()
        {
            // Stops the launched tour; this method does no view navigation of its own.
            stopTour.Execute();
        }
        
        private void ChangeMode(DisplayMode displayMode)
        {
            // VR mode uses the VR camera; any other mode uses the flat camera.
            overlayCanvas.gameObject.GetComponent<Canvas>().worldCamera = displayMode == DisplayMode.VrMode? cameraMarker.VRCamera : cameraMarker.Camera;
        }
    }
}
