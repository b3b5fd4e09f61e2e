/*
 * Relays tooltip show and hide requests as UIStatus events on one subject, which the presenter
 * listens to. It also watches the launched-tour status.
 */
using System;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.Base;
using UniRx;

namespace UiKit.Overlay.OverlayTooltip.UI
{
    public class OverlayTooltipUIInteractor : IOverlayTooltipUIInteractor
    {
        readonly Subject<UIStatus> statusUI = new();

        public OverlayTooltipUIInteractor(GetLaunchedTour getLaunchedTour)
        {
            getLaunchedTour
                .Observe()
                .Subscribe(HandleTourStatus);
        }

        void HandleTourStatus(TourLaunchStatus status)
        {
            // When nothing is launched, it sends a hide with null text, and the presenter treats
            // that as "clear whatever is shown".
            if (status is TourLaunchStatus.NothingIsHappening)
            {
                HideUITooltip(null);
            }
        }

        public IObservable<UIStatus> TooltipUIAsObservable()
        {
            return statusUI;
        }

        public void ShowUITooltip(string text)
        {
            statusUI.OnNext(new UIStatus(text, true));
        }

        public void HideUITooltip(string text)
        {
            statusUI.OnNext(new UIStatus(text, false));
        }
    }

    /// <summary>
    /// Text paired with a show (true) or hide (false) flag.
    /// </summary>
    public class UIStatus
    {
        public readonly string Text;
        public readonly bool IsShow;

        public UIStatus(string text, bool isShow)
        {
            Text = text;
            IsShow = isShow;
        }
    }
}
