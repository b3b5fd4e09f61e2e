/*
 * Immutable snapshot of the screen tooltip text; null means hidden. Instances come only from the
 * two factories.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.Overlay.OverlayTooltip.UI
{
    public class OverlayTooltipUIState : IState
    {
        public readonly string TextUI;

        OverlayTooltipUIState(string textUI)
        {
            TextUI = textUI;
        }

        public static OverlayTooltipUIState ChangeUIState(string textUI)
        {
            return new OverlayTooltipUIState(textUI);
        }

        public static OverlayTooltipUIState CreateEmptyState()
        {
            return new OverlayTooltipUIState(null);
        }
    }
}
