/*
 * Intents for showing a tooltip text at a world position with a surface normal, and for hiding a
 * tooltip; the hide intent carries only the text.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.Overlay.OverlayTooltip.World
{
    public abstract class OverlayTooltipWorldIntent : IIntent
    {
        public class ShowWorldTooltip : OverlayTooltipWorldIntent
        {
            public readonly string Text;
            public readonly Vector3 Position;
            public readonly Vector3 Normal;

            public ShowWorldTooltip(string text, Vector3 position, Vector3 normal)
            {
                this.Text = text;
                this.Position = position;
                this.Normal = normal;
            }
        }
        public class HideWorldTooltip : OverlayTooltipWorldIntent
        {
            public readonly string Text;
            public HideWorldTooltip(string text)
            {
                this.Text = text;
            }
        }
    }
}
