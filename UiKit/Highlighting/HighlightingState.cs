/*
 * Immutable snapshot of the highlight slots: the object just entered, the one still under the
 * pointer, and the one just left. The constructor is private, so instances come only from the
 * factories; CreateState() with no arguments is the all-null starting state.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.Highlighting
{
    public class HighlightingState : IState
    {
        public readonly GameObject PointerEnter;
        public readonly GameObject PointerStay;
        public readonly GameObject PointerExit;

        private HighlightingState(GameObject pointerEnter, GameObject pointerStay, GameObject pointerExit)
        {
            PointerEnter = pointerEnter;
            PointerStay = pointerStay;
            PointerExit = pointerExit;
        }

        public static HighlightingState CreateState()
        {
            return new HighlightingState(null, null, null);
        }

        public static HighlightingState CreateState(GameObject pointerEnter, GameObject pointerStay, GameObject pointerExit)
        {
            return new HighlightingState(pointerEnter, pointerStay, pointerExit);
        }
    }
}
