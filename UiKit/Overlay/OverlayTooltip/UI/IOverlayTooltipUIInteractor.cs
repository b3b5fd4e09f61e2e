/*
 * Shows or hides a UI tooltip by its text and streams UIStatus updates.
 */
using System;
using UiKit.Base;

namespace UiKit.Overlay.OverlayTooltip.UI
{
    public interface IOverlayTooltipUIInteractor: IInteractor
    {
        void ShowUITooltip(string text);
        void HideUITooltip(string text);
        IObservable<UIStatus> TooltipUIAsObservable();
    }
}
