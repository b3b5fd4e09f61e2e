using System;
using UniRx;
using UnityEngine.XR;

namespace UiKit.VR
{
    /// <summary>
    /// Keeps the display mode in memory, starting on the flat screen. A subscriber gets the current mode at
    /// once and every change after it. Whether a headset is there is read from the XR settings on
    /// UpdateHasHeadset; without one the mode goes back to the flat screen.
    /// </summary>
    public class DisplayModeRepository : IDisplayModeRepository, IHasHeadset
    {
        private readonly BehaviorSubject<DisplayMode> displayMode = new BehaviorSubject<DisplayMode>(DisplayMode.TvMode);
        private readonly BehaviorSubject<bool> hasHeadset = new BehaviorSubject<bool>(false);

        public IObservable<DisplayMode> DisplayModeAsObservable()
        {
            return displayMode;
        }

        public DisplayMode Get()
        {
            return displayMode.Value;
        }

        public void Set(DisplayMode displayMode)
        {
            if (this.displayMode.Value == displayMode)
                return;

            this.displayMode.OnNext(displayMode);
        }

        public IObservable<bool> HasHeadsetAsObservable()
        {
            return hasHeadset;
        }

        public bool HasHeadset()
        {
            return hasHeadset.Value;
        }

        public void UpdateHasHeadset()
        {
            var present = XRSettings.isDeviceActive;
            if (!present)
                Set(DisplayMode.TvMode);

            if (hasHeadset.Value != present)
                hasHeadset.OnNext(present);
        }
    }
}
