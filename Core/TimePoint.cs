using UnityEngine;

namespace Core
{
    /// <summary>
    /// A point to go to, where to look on arrival and how many seconds the move takes.
    /// </summary>
    public class TimePoint
    {
        public int PointId { get; }
        public Quaternion Rotation { get; }
        public float Seconds { get; }

        public TimePoint(int pointId, Quaternion rotation, float seconds)
        {
            PointId = pointId;
            Rotation = rotation;
            Seconds = seconds;
        }
    }
}
