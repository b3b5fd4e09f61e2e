/*
 * Builds one fixture for the in-tour UI tests. It creates a Player and passes it a callback that
 * resolves eight presenters and stores them in public fields, so tests can read their state and
 * dispatch intents. RunUntil hands polling to the lobby's shared loop. Disposing the fixture
 * disposes the Player.
 */
using System;
using TourPlayer.Tests.Core;
using UiKit.Action.Popup;
using UiKit.Action.ToggleOverlay;
using UiKit.ControlPlayer;
using UiKit.Minimap;
using UiKit.MinimapMarker;
using UiKit.Overlay;
using UiKit.Shadow;
using UiKit.Toast;

namespace TourPlayer.Tests.UiKit
{
    /// <summary>
    /// The in-tour presenters as the program's installers join them, made before any launch, on the sample tour 501.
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
            // The presenter fields are not readonly because they are assigned inside this lambda,
            // and C# forbids that for readonly fields. They stay null until the Player calls the
            // callback.
            Player = new Player(p =>
            {
                Overlay = p.Resolve<OverlayPresenter>();
                Popup = p.Resolve<ActionPopupPresenter>();
                ToggleOverlay = p.Resolve<ToggleOverlayPresenter>();
                Minimap = p.Resolve<MinimapPresenter>();
                MinimapMarker = p.Resolve<MinimapMarkerPresenter>();
                Shadow = p.Resolve<ShadowPresenter>();
                ControlPlayer = p.Resolve<ControlPlayerPresenter>();
                Toast = p.Resolve<ToastPresenter>();
            });
        }

        public bool RunUntil(Func<bool> condition, int timeoutMs = 10000) => Lobby.RunUntil(condition, timeoutMs);

        public void Dispose() => Player.Dispose();
    }
}
