using System.Collections.Generic;
using UnityEngine;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// A tour's meta, read by TourMetaDataDeserializer: addresses are absolute, texts are in the
    /// chosen language and positions are in the engine's space. Resolutions are those every point
    /// has faces for, ascending; Bounds is the extent of the model; Audio is the tour's own sound,
    /// or null.
    /// </summary>
    public class TourMetaData
    {
        public IReadOnlyList<int> Resolutions { get; }
        public Dictionary<int, Floor> Floor { get; }
        public Dictionary<int, Point> Points { get; }
        public int StartTourPointId { get; }
        public ShadowInfo Shadows { get; }
        public TourAudio Audio { get; }
        public Bounds Bounds { get; }
        public bool Dollhouse { get; }

        public TourMetaData(IReadOnlyList<int> resolutions, Dictionary<int, Floor> floor,
            Dictionary<int, Point> points, int startTourPointId, ShadowInfo shadows, TourAudio audio,
            Bounds bounds, bool dollhouse)
        {
            Resolutions = resolutions;
            Floor = floor;
            Points = points;
            StartTourPointId = startTourPointId;
            Shadows = shadows;
            Audio = audio;
            Bounds = bounds;
            Dollhouse = dollhouse;
        }
    }
}
