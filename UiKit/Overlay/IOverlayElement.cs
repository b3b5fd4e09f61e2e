/*
 * Overlay element contract: filled from an Overlay and a language, it exposes its GameObject,
 * tooltip and collider, and handles clicks.
 */
using Core.TourModules.OverlayModule;
using UnityEngine;

namespace UiKit.Overlay
{
    public interface IOverlayElement
    {
        void SetInfo(Core.TourModules.OverlayModule.Overlay overlay, string lang);
        GameObject GameObject { get; }
        string Tooltip { get; }
        void Click();
        Collider Collider { get; }
    }
}
