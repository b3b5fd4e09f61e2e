using UnityEngine;

namespace Core.TourBuilder
{
    /// <summary>
    /// Where a launched tour starts instead of its meta's start point.
    /// </summary>
    public interface IStartPoint
    {
    }

    /// <summary>
    /// The point nearest a position (kept from the tour played before), looking the same way.
    /// </summary>
    public class StartPointKeepPosition : IStartPoint
    {
        public Vector3 Position { get; }
        public Quaternion Rotation { get; }

        public StartPointKeepPosition(Vector3 position, Quaternion rotation)
        {
            Position = position;
            Rotation = rotation;
        }
    }

    /// <summary>
    /// A point by id, looking that way; the meta's start point when the tour has no such point.
    /// </summary>
    public class SkyboxPoint : IStartPoint
    {
        public int Skybox { get; }
        public Quaternion Rotation { get; }

        public SkyboxPoint(int skybox, Quaternion rotation)
        {
            Skybox = skybox;
            Rotation = rotation;
        }
    }
}
