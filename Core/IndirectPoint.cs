using UnityEngine;

namespace Core
{
    /// <summary>
    /// A spot picked on a floor's plan: position is the world's x and z.
    /// </summary>
    public struct IndirectPoint
    {
        public Vector2 position;
        public int floorId;
    }
}
