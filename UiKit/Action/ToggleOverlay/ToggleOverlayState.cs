/*
 * Immutable list of hidden overlay class types, in which null and an empty list both mean none;
 * ChangeState toggles one type.
 */
using System;
using System.Collections.Generic;
using UiKit.Base;

namespace UiKit.Action.ToggleOverlay
{
    public class ToggleOverlayState : IState
    {
        public readonly List<string> HideOverlay;

        private ToggleOverlayState(List<string> hideOverlay)
        {
            HideOverlay = hideOverlay;
        }

        public static ToggleOverlayState CreateEmptyState()
        {
            return new ToggleOverlayState(null);
        }

        public static ToggleOverlayState ChangeState(string classType, ToggleOverlayState state)
        {
            if (state.HideOverlay == null || state.HideOverlay.Count == 0)
            {
                List<string> list = new List<string>(1);
                list.Add(classType);
                return new ToggleOverlayState(list);
            }
            
            // A new list is built, so the previous state's list stays unchanged. Example:
            // ["A","B"] with "A" gives ["B"], and with "C" gives ["A","B","C"]. A type is added
            // only when it is absent, so duplicates never appear this way.
            List<string> newList = new List<string>(state.HideOverlay);
            if (state.HideOverlay.Contains(classType))
            {
                newList.Remove(classType);
            }
            else
            {
                newList.Add(classType);
            }
            
            return new ToggleOverlayState(newList);
        }
    }
}
