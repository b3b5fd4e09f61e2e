/*
 * Base for components that report minimap clicks as a stream of positions.
 */
using System;
using UnityEngine;

namespace UiKit.MinimapMarker.Input
{
    public abstract class MinimapInput : MonoBehaviour, IMinimapInput
    {
        public abstract IObservable<Vector2> Click { get; }
    }
}
