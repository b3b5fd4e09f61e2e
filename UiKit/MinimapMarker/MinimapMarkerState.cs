/*
 * Immutable marker state made of a normalized position and an angle. Each Change method returns a
 * new instance that copies the field it does not set from the given state. The empty state has
 * zero position and zero rotation.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.MinimapMarker
{
    public class MinimapMarkerState : IState
    {
        public readonly Vector2 Position;
        public readonly float Rotation;
        
        private MinimapMarkerState(Vector2 position, float rotation)
        {
            Position = position;
            Rotation = rotation;
        }
        
        public static MinimapMarkerState CreateEmptyState()
        {
            return new MinimapMarkerState(Vector2.zero, 0);
        }

        public static MinimapMarkerState ChangePosition(MinimapMarkerState state, Vector2 position)
        {
            return new MinimapMarkerState(position, state.Rotation);
        }

        public static MinimapMarkerState ChangeRotation(MinimapMarkerState state, float rotation)
        {
            return new MinimapMarkerState(state.Position, rotation);
        }
    }
}
