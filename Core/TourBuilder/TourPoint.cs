using UnityEngine;

namespace Core.TourBuilder
{
    /// <summary>
    /// A point of the playing tour: its id in the meta, where it stands, its floor and its title.
    /// </summary>
    public class TourPoint
    {
        public int Id { get; }
        public Vector3 Position { get; }
        public int Floor { get; }
        public string Title { get; }

        public TourPoint(int id, Vector3 position, int floor, string title)
        {
            Id = id;
            Position = position;
            Floor = floor;
            Title = title;
        }
    }
}
