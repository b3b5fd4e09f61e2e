using Core.Utils.TourMetaDataDeserializing;

namespace Core.TourBuilder
{
    /// <summary>
    /// What DefaultTourLauncher plays: the meta at a resolution, the field of view the dollhouse fits
    /// the model into, whether a view per eye and the dollhouse may be used, and how far a world
    /// click may take the spectator.
    /// </summary>
    public class TourLaunchPayload
    {
        public TourMetaData Meta { get; set; }
        public float Fov { get; set; }
        public int Resolution { get; set; }
        public bool AllowBinocular { get; set; }
        public bool AllowDollhouse { get; set; }
        public float TeleportDistance { get; set; } = float.PositiveInfinity;
    }
}
