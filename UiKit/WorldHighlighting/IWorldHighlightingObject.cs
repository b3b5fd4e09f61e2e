/*
 * Pointer enter, stay and exit callbacks; enter and stay carry the hit position and normal.
 */
using UnityEngine;

namespace UiKit.WorldHighlighting
{
    public interface IWorldHighlightingObject
    {
        void OnPointerEnter(Vector3 position, Vector3 normal);
        void OnPointerStay(Vector3 position, Vector3 normal);
        void OnPointerExit();
    }
}
