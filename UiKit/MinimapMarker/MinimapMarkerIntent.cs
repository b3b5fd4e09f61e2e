/*
 * The only marker intent, Click, carries a normalized position on the minimap together with the
 * floor it was made on.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.MinimapMarker
{
    public abstract class MinimapMarkerIntent : IIntent
    {
        public class Click : MinimapMarkerIntent
        {
            public readonly Vector2 Position;
            public readonly int Floor;

            public Click(Vector2 position, int floor)
            {
                Position = position;
                Floor = floor;
            }
        }
    }   
}
