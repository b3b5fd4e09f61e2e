/*
 * Observable source of minimap marker rotation as float values.
 */
using System;

namespace UiKit.MinimapMarker
{
    public interface IMinimapMarkerRotationUseCase
    {
        IObservable<float> Observe();
    }
}
