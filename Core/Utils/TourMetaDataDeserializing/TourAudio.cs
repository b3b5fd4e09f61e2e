using System;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// A sound file of the tour and how to play it.
    /// </summary>
    public class TourAudio
    {
        public Uri Uri { get; }
        public TourAudioOptions Options { get; }

        public TourAudio(Uri uri, TourAudioOptions options)
        {
            Uri = uri;
            Options = options;
        }
    }
}
