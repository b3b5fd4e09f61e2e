// Stand-in for UnityEngine.Video: a video player that decodes nothing. Prepare reads the video's size and
// length from its MP4/MOV header (a file path or an http(s) URL; 0 when the header does not tell them);
// while playing, time runs on the frame clock.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip,
        Url
    }

    public enum VideoAudioOutputMode
    {
        None,
        AudioSource,
        Direct,
        APIOnly
    }

    public sealed class VideoPlayer : Behaviour
    {
        private static readonly HttpClient client = new HttpClient();
        private bool playing;
        private double pausedTime;
        private float startedAt;

        public VideoSource source { get; set; }
        public string url { get; set; }
        /// <summary>
        /// Held only; no audio is played whatever the mode, unlike Unity.
        /// </summary>
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public bool isPrepared { get; private set; }
        public double length { get; private set; }

        /// <summary>A blank texture of the video's size once prepared.</summary>
        public Texture texture { get; private set; }

        /// <summary>Seconds played, up to the length when it is known; setting it seeks.</summary>
        public double time
        {
            get => playing && isPrepared ? Clamp(pausedTime + (Time.time - startedAt)) : pausedTime;
            set
            {
                pausedTime = Clamp(value);
                startedAt = Time.time;
            }
        }

        /// <summary>
        /// Does nothing here; Unity's turns the audio track on or off.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        /// <summary>
        /// Does nothing here; Unity's sends the track's audio to the given source.
        /// </summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        /// <summary>Reads the header in the background; a source that cannot be read logs an error and never gets prepared.</summary>
        public void Prepare()
        {
            isPrepared = false;
            var target = url;
            Task.Run(() => ReadHeader(target)).ContinueWith(task => EngineLoop.Post(() =>
            {
                if (target != url) return;
                if (task.IsFaulted)
                {
                    Debug.LogError("VideoPlayer cannot read " + target);
                    return;
                }
                var (width, height, seconds) = task.Result;
                texture = new Texture2D(width, height);
                length = seconds;
                pausedTime = 0d;
                startedAt = Time.time;
                isPrepared = true;
            }));
        }

        /// <summary>
        /// Does not start preparing an unprepared player, as Unity's Play does; time then stays at
        /// its paused value until a Prepare completes.
        /// </summary>
        public void Play()
        {
            if (playing) return;
            startedAt = Time.time;
            playing = true;
        }

        public void Pause()
        {
            if (!playing) return;
            pausedTime = time;
            playing = false;
        }

        private double Clamp(double seconds) => Math.Max(0d, length > 0d ? Math.Min(seconds, length) : seconds);

        private static async Task<(int, int, double)> ReadHeader(string location)
        {
            var uri = new Uri(location, UriKind.RelativeOrAbsolute);
            await using var stream = uri.IsAbsoluteUri && !uri.IsFile
                ? await client.GetStreamAsync(uri)
                : File.OpenRead(uri.IsAbsoluteUri ? uri.LocalPath : location);
            var header = new Mp4Header();
            header.Read(stream, long.MaxValue);
            return (header.Width, header.Height, header.Seconds);
        }

        /// <summary>The boxes of an ISO media file that give the movie length (mvhd) and the picture size (tkhd).</summary>
        private class Mp4Header
        {
            public int Width;
            public int Height;
            public double Seconds;

            /// <summary>True once the movie box has been read.</summary>
            public bool Read(Stream stream, long available)
            {
                while (available >= 8)
                {
                    var head = ReadBytes(stream, 8);
                    if (head == null) return false;
                    long size = BigEndian(head, 0, 4);
                    var type = Encoding.ASCII.GetString(head, 4, 4);
                    var headerSize = 8;
                    if (size == 1)
                    {
                        var large = ReadBytes(stream, 8);
                        if (large == null) return false;
                        size = BigEndian(large, 0, 8);
                        headerSize = 16;
                    }
                    var body = size == 0 ? available - headerSize : size - headerSize;
                    if (body < 0) return false;
                    switch (type)
                    {
                        case "moov":
                            Read(stream, body);
                            return true;
                        case "trak":
                            Read(stream, body);
                            break;
                        case "mvhd":
                        case "tkhd":
                            var data = ReadBytes(stream, (int) body);
                            if (data == null) return false;
                            if (type == "mvhd") ReadMovie(data);
                            else ReadTrack(data);
                            break;
                        default:
                            if (!Skip(stream, body)) return false;
                            break;
                    }
                    available -= size == 0 ? available : size;
                }
                return false;
            }

            private void ReadMovie(byte[] data)
            {
                var wide = data[0] == 1;
                var scale = BigEndian(data, wide ? 20 : 12, 4);
                var duration = BigEndian(data, wide ? 24 : 16, wide ? 8 : 4);
                if (scale > 0) Seconds = (double) duration / scale;
            }

            private void ReadTrack(byte[] data)
            {
                var width = (int) (BigEndian(data, data.Length - 8, 4) >> 16);
                var height = (int) (BigEndian(data, data.Length - 4, 4) >> 16);
                if (width <= 0 || height <= 0) return;
                Width = width;
                Height = height;
            }

            private static byte[] ReadBytes(Stream stream, int count)
            {
                var buffer = new byte[count];
                for (var read = 0; read < count;)
                {
                    var n = stream.Read(buffer, read, count - read);
                    if (n <= 0) return null;
                    read += n;
                }
                return buffer;
            }

            private static bool Skip(Stream stream, long count)
            {
                if (stream.CanSeek)
                {
                    stream.Seek(count, SeekOrigin.Current);
                    return stream.Position <= stream.Length;
                }
                var buffer = new byte[81920];
                while (count > 0)
                {
                    var n = stream.Read(buffer, 0, (int) Math.Min(buffer.Length, count));
                    if (n <= 0) return false;
                    count -= n;
                }
                return true;
            }

            private static long BigEndian(byte[] data, int offset, int count)
            {
                long value = 0;
                for (var i = 0; i < count; i++) value = (value << 8) | data[offset + i];
                return value;
            }
        }
    }
}
