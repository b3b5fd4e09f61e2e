/*
 * Relays world-space tooltip requests as WorldStatus events on one subject, carrying the text, an
 * anchor position and a normal. When the launched-tour status reports that nothing is happening,
 * it sends a hide with null text, which the presenter treats as clearing any tooltip.
 */
using System;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Overlay.OverlayTooltip.World
{
    public class OverlayTooltipWorldInteractor : IOverlayTooltipWorldInteractor
    {
        readonly Subject<WorldStatus> statusWorld = new();

        public OverlayTooltipWorldInteractor(GetLaunchedTour getLaunchedTour)
        {
            getLaunchedTour
                .Observe()
                .Subscribe(HandleTourStatus);
        }

        void HandleTourStatus(TourLaunchStatus status)
        {
            if (status is TourLaunchStatus.NothingIsHappening)
            {
                HideWorldTooltip(null);
            }
        }

        public void HideWorldTooltip(string text)
        {
            statusWorld.OnNext(new WorldStatus(text));
        }

        public void ShowWorldTooltip(string text, Vector3 position, Vector3 normal)
        {
            statusWorld.OnNext(new WorldStatus(text, position, normal));
        }

        public IObservable<WorldStatus> TooltipWorldAsObservable()
        {
            return statusWorld;
        }
    }

    /// <summary>
    /// Show and hide event for the world tooltip.
    /// </summary>
    public class WorldStatus
    {
        public readonly string Text;
        public readonly bool IsShow;
        public readonly Vector3 Position;
        public readonly Vector3 Normal;

        /// <summary>
        /// The show form sets IsShow to true.
        /// </summary>
        public WorldStatus(string text, Vector3 position, Vector3 normal)
        {
            Text = text;
            IsShow = true;
            Position = position;
            Normal = normal;
        }

        /// <summary>
        /// The hide form sets IsShow to false and zeroes Position and Normal, which the presenter
        /// does not read on a hide.
        /// </summary>
        public WorldStatus(string text)
        {
            Text = text;
            IsShow = false;
            Position = Vector3.zero;
            Normal = Vector3.zero;
        }
    }
}
