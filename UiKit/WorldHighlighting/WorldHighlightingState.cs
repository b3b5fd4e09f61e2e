/*
 * Immutable snapshot of world highlighting: the object the pointer just entered, stays on or just
 * left, plus the hit position and normal. The constructor is private, so instances come only from
 * the CreateState factories. The presenter sets at most one of enter and stay in any state, while
 * exit can appear alongside enter.
 */
using UiKit.Base;

namespace UiKit.WorldHighlighting
{
    using UnityEngine;

    public class WorldHighlightingState : IState
    {
        public readonly GameObject PointerEnter;
        public readonly GameObject PointerStay;
        public readonly GameObject PointerExit;
        public readonly Vector3 Position;
        public readonly Vector3 Normal;
        private WorldHighlightingState(GameObject pointerEnter, GameObject pointerStay, GameObject pointerExit, Vector3 position, Vector3 normal)
        {
            PointerEnter = pointerEnter;
            PointerStay = pointerStay;
            PointerExit = pointerExit;
            Position = position;
            Normal = normal;
        }

        /// <summary>
        /// Empty starting state with no objects and zero vectors.
        /// </summary>
        public static WorldHighlightingState CreateState()
        {
            return new WorldHighlightingState(null, null, null, Vector3.zero, Vector3.zero);
        }

        public static WorldHighlightingState CreateState(GameObject pointerEnter, GameObject pointerStay, GameObject pointerExit, Vector3 position, Vector3 normal)
        {
            return new WorldHighlightingState(pointerEnter, pointerStay, pointerExit, position, normal);
        }
    }
}
