using System;
using UniRx;

namespace UiKit.VR
{
    /// <summary>
    /// Keeps the display mode in memory, starting on the flat screen. A subscriber gets the current mode at
    /// once and every change after it.
    /// </summary>
    public class DisplayModeRepository : IDisplayModeRepository
    {
        private readonly BehaviorSubject<DisplayMode> displayMode = new BehaviorSubject<DisplayMode>(DisplayMode.TvMode);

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
    }
}
