// Stand-in for the engine's audio: clips hold their samples, sources hold their settings and play by the frame clock, the listener holds the master volume (nothing is heard).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float) samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip {name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels]};

        public bool SetData(float[] values, int offsetSamples)
        {
            System.Array.Copy(values, 0, data, offsetSamples * channels, System.Math.Min(values.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startedAt;
        private float pausedTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>Seconds played so far of the clip.</summary>
        private float Played => Time.time - startedAt;

        public bool isPlaying => playing && clip != null && (loop || Played < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
        }

        public void Pause()
        {
            if (!playing) return;
            pausedTime = Played;
            playing = false;
        }

        public void UnPause()
        {
            if (playing) return;
            playing = true;
            startedAt = Time.time - pausedTime;
        }
    }

    /// <summary>The listener's master volume, held (nothing is heard).</summary>
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
