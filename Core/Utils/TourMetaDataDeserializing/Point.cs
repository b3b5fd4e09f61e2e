using System;
using System.Collections.Generic;
using Core.TourModules.OverlayModule;
using UnityEngine;
using Action = Core.TourModules.ActionModule.Action;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// A point of the tour as its meta gives it: where it is, its cube faces (per resolution, in the
    /// order right, left, up, down, front, back), the faces of each shadow it has, and the overlays
    /// seen from it with the actions they run.
    /// </summary>
    public class Point
    {
        public int Id { get; }
        public Vector3 Position { get; }
        public int FloorId { get; }
        public string Title { get; }
        public Dictionary<int, Uri[]> Faces { get; }
        public Dictionary<string, Dictionary<int, Uri[]>> Shadows { get; }
        public Dictionary<string, Overlay> Overlays { get; }
        public Dictionary<string, Action> Actions { get; }

        public Point(int id, Vector3 position, int floorId, string title, Dictionary<int, Uri[]> faces,
            Dictionary<string, Dictionary<int, Uri[]>> shadows, Dictionary<string, Overlay> overlays,
            Dictionary<string, Action> actions)
        {
            Id = id;
            Position = position;
            FloorId = floorId;
            Title = title;
            Faces = faces;
            Shadows = shadows;
            Overlays = overlays;
            Actions = actions;
        }
    }
}
