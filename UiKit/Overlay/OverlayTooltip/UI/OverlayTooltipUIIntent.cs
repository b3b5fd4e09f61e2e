/*
 * Intents a view sends to show or hide the screen-space tooltip. Hide carries text, so the
 * presenter can clear the tooltip only when that text is still the one shown.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.Overlay.OverlayTooltip.UI
{
    public abstract class OverlayTooltipUIIntent : IIntent
    {
        public class ShowUITooltip : OverlayTooltipUIIntent
        {
            public readonly string Text;

            public ShowUITooltip(string text)
            {
                Text = text;
            }
        }

        public class HideUITooltip : OverlayTooltipUIIntent
        {
            public readonly string Text;

            public HideUITooltip(
                    string text)
            {
                Text = text;
            }
        }
    }
}
