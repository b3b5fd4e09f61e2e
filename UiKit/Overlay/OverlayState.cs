/*
 * Immutable view state for the overlay screen: the overlays to draw, whether they are shown, and
 * the current language. New states come only from the static factories, which copy the unchanged
 * fields from the previous state. The visibility and language variants return the same instance
 * when the value is unchanged, so a no-op update keeps its reference.
 */
using System.Collections.Generic;
using Core.TourModules.OverlayModule;
using UiKit.Base;

namespace UiKit.Overlay
{
    public class OverlayState : IState
    {
        public readonly Dictionary<string, Core.TourModules.OverlayModule.Overlay> Overlays;
        public readonly bool IsShow;
        public readonly string Lang;

        private OverlayState(Dictionary<string, Core.TourModules.OverlayModule.Overlay> overlays, bool isShow, string lang)
        {
            this.Overlays = overlays;
            this.IsShow = isShow;
            this.Lang = lang;
        }

        public static OverlayState CreateEmptyState(string lang)
        {
            // The initial state has no overlay dictionary (null) and is visible.
            return new OverlayState(null, true, lang);
        }

        public static OverlayState GetState(OverlayState state, Dictionary<string, Core.TourModules.OverlayModule.Overlay> overlays)
        {
            return new OverlayState(overlays, state.IsShow, state.Lang);
        }

        public static OverlayState GetState(OverlayState state, bool isShow)
        {
            if (state.IsShow == isShow)
                return state;
            return new OverlayState(state.Overlays, isShow, state.Lang);
        }

        public static OverlayState GetState(OverlayState state, string lang)
        {
            if (state.Lang == lang)
                return state;
            return new OverlayState(state.Overlays, state.IsShow, lang);
        }
    }
}
