using System;
using UiKit.Base;

namespace UiKit.Action.ToggleOverlay
{
    /// <summary>
    /// Intents that a view can send to the toggle overlay presenter.
    /// </summary>
    public abstract class ToggleOverlayIntent : IIntent
    {
        /// <summary>
        /// Clears the hidden list so that every overlay is shown again.
        /// </summary>
        public class ShowAll : ToggleOverlayIntent
        {
        }
    }
}
