/*
 * World tooltips are shown with text, a position and a surface normal, hidden by text alone, and
 * reported as WorldStatus updates.
 */
using System;
using UiKit.Base;
using UnityEngine;

namespace UiKit.Overlay.OverlayTooltip.World
{
    public interface IOverlayTooltipWorldInteractor : IInteractor
    {
        void HideWorldTooltip(string text);
        void ShowWorldTooltip(string text, Vector3 position, Vector3 normal);

        IObservable<WorldStatus> TooltipWorldAsObservable();
    }
}
