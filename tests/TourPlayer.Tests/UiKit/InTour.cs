using System;
using App.Ui.MinimapMarker;
using Domain.UseCases;
using Domain.UseCases.ActionCases;
using TourPlayer.Tests.Core;
using UiKit.Action;
using UiKit.Action.Popup;
using UiKit.Action.ToggleOverlay;
using UiKit.ControlPlayer;
using UiKit.Minimap;
using UiKit.MinimapMarker;
using UiKit.Overlay;
using UiKit.Settings;
using UiKit.Shadow;
using UiKit.Toast;

namespace TourPlayer.Tests.UiKit
{
    /// <summary>
    /// The in-tour presenters over their interactors and use cases, joined as the project's installer
    /// joins them before any launch, on the sample tour 501.
    /// </summary>
    internal sealed class InTour : IDisposable
    {
        public readonly Player Player;
        public OverlayPresenter Overlay;
        public ActionPopupPresenter Popup;
        public ToggleOverlayPresenter ToggleOverlay;
        public MinimapPresenter Minimap;
        public MinimapMarkerPresenter MinimapMarker;
        public ShadowPresenter Shadow;
        public ControlPlayerPresenter ControlPlayer;
        public ToastPresenter Toast;

        public InTour()
        {
            Player = new Player(p =>
            {
                var launched = p.Launched;
                var executeAction = new ExecuteActionUseCase(p.Actions);
                new ActionHrefInteractor(executeAction);
                new ActionGotoInteractor(executeAction, launched, p.DisplayMode);
                Overlay = new OverlayPresenter(new OverlayInteractor(p.Overlays, new DollhouseUseCase(launched),
                    new SettingsUseCase(), executeAction, launched));
                Popup = new ActionPopupPresenter(new ActionPopupInteractor(executeAction), p.DisplayMode);
                ToggleOverlay = new ToggleOverlayPresenter(new ToggleOverlayInteractor(executeAction));
                Minimap = new MinimapPresenter(new MinimapInteractor(new MinimapUseCase(launched,
                    new MinimapImageTypeUseCase(MinimapImageType.Small), new MinimapFloorUseCase(), new MinimapTextureUriUseCase())));
                MinimapMarker = new MinimapMarkerPresenter(new MinimapMarkerInteractor(new MinimapMarkerClickUseCase(launched),
                    new MinimapMarkerPositionUseCase(launched), new MinimapMarkerRotationDesktopUseCase(launched)));
                Shadow = new ShadowPresenter(new ShadowInteractor(p.Shadows, launched, p.ServerApi));
                ControlPlayer = new ControlPlayerPresenter(new ControlPlayerInteractor(new ControlPlayerUseCase(launched)));
                Toast = new ToastPresenter(new ToastInteractor(new ToastTourUseCase(launched)));
            });
        }

        public bool RunUntil(Func<bool> condition, int timeoutMs = 10000) => Lobby.RunUntil(condition, timeoutMs);

        public void Dispose() => Player.Dispose();
    }
}
