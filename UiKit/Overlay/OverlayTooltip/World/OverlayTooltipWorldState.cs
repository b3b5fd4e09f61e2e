/*
 * Immutable snapshot of the world tooltip: text, anchor position and normal. The empty state has
 * null text and zero vectors, and the view treats null or empty text as hidden.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.Overlay.OverlayTooltip.World
{
    public class OverlayTooltipWorldState : IState
    {
        public readonly string TextWorld;
        public readonly Vector3 PositionWorld;
        public readonly Vector3 Normal;

        OverlayTooltipWorldState(string textWorld, Vector3 positionWorld, Vector3 normal)
        {
            TextWorld = textWorld;
            PositionWorld = positionWorld;
            Normal = normal;
        }

        public static OverlayTooltipWorldState ChangeStateWorld(string textWorld, Vector3 position, Vector3 normal)
        {
            return new OverlayTooltipWorldState(textWorld, position, normal);
        }

        public static OverlayTooltipWorldState CreateEmptyState()
        {
            return new OverlayTooltipWorldState(null, Vector3.zero, Vector3.zero);
        }
    }
}
