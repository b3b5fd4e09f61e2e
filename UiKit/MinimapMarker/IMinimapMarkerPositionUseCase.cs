/*
 * Observable source of minimap marker positions as 2D vectors.
 */
using System;
using UnityEngine;

namespace UiKit.MinimapMarker
{
    public interface IMinimapMarkerPositionUseCase
    {
        IObservable<Vector2> Observe();
    }
}
