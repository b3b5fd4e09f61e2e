/*
 * Handles a minimap click at a position on a given floor.
 */
using UnityEngine;

namespace UiKit.MinimapMarker
{
    public interface IMinimapMarkerClickUseCase
    {
        void Click(Vector2 position, int floor);
    }
}
