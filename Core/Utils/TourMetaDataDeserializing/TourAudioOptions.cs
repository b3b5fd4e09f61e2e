/*
 * Holds how a tour sound plays: whether it loops, and its volume, which the deserializer clamps to
 * 0..1.
 */
namespace Core.Utils.TourMetaDataDeserializing
{
    public class TourAudioOptions
    {
        public bool IsLooped { get; }
        public float Volume { get; }

        public TourAudioOptions(bool isLooped, float volume)
        {
            IsLooped = isLooped;
            Volume = volume;
        }
    }
}
