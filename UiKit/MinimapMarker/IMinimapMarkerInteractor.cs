/*
 * Streams marker position and rotation, and forwards clicks with their position and floor.
 */
using System;
using UiKit.Base;
using UnityEngine;

namespace UiKit.MinimapMarker
{
    public interface IMinimapMarkerInteractor : IInteractor
    {
        IObservable<Vector2> PositionAsObservable();
        IObservable<float> RotationAsObservable();

        void Click(Vector2 position, int floor);
    }
}
