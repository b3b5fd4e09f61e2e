/*
 * Sets and reads the display mode directly and streams display mode values.
 */
using System;

namespace UiKit.VR
{
    public interface IDisplayModeRepository
    {
        IObservable<DisplayMode> DisplayModeAsObservable();
        DisplayMode Get();
        void Set(DisplayMode displayMode);
    }
}
