/*
 * Fetches a sound file's bytes through the accessor and builds a Unity clip from them by walking
 * the RIFF chunks itself. The fmt chunk sets the channel count, sample rate and sample width, and
 * the first usable data chunk after it becomes the clip. When Wav cannot read the bytes it returns
 * null, and GetClip turns that into an InvalidDataException.
 */
using System;
using System.IO;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Core.DefaultBehaviours
{
    /// <summary>
    /// Sound clips from the tour's files: PCM WAV, 8 or 16 bits.
    /// </summary>
    public class DefaultAudioModuleAssetsProvider
    {
        private readonly IAssetAccessor assets;

        public DefaultAudioModuleAssetsProvider(IAssetAccessor assets)
        {
            this.assets = assets;
        }

        public async UniTask<AudioClip> GetClip(Uri uri, CancellationToken cancellationToken)
        {
            var bytes = await assets.GetBytes(uri, cancellationToken);
            // The clip is named after the last path segment of the address, without the query.
            return Wav(Path.GetFileName(uri.AbsolutePath), bytes) ??
                   throw new InvalidDataException($"{uri} is not a PCM WAV sound.");
        }

        private static AudioClip Wav(string name, byte[] bytes)
        {
            // Bytes shorter than the 12-byte RIFF header, or with other tags at offsets 0 and 8,
            // are not WAV.
            if (bytes.Length < 12 || ReadText(bytes, 0) != "RIFF" || ReadText(bytes, 8) != "WAVE")
                return null;
            int channels = 0, frequency = 0, bits = 0;
            // Each chunk is an 8-byte header, a 4-byte tag and a 4-byte size, followed by its
            // body.
            for (var chunk = 12; chunk + 8 <= bytes.Length;)
            {
                var size = BitConverter.ToInt32(bytes, chunk + 4);
                var body = chunk + 8;
                // A negative size, or a body running past the end, means the bytes are cut short,
                // so null comes back before anything is read out of range.
                if (size < 0 || body + size > bytes.Length)
                    return null;
                switch (ReadText(bytes, chunk))
                {
                    // Only format tag 1 (PCM) with a body of at least 16 bytes counts; any other
                    // fmt chunk is skipped and channels stays 0.
                    case "fmt " when size >= 16 && BitConverter.ToInt16(bytes, body) == 1:
                        channels = BitConverter.ToInt16(bytes, body + 2);
                        frequency = BitConverter.ToInt32(bytes, body + 4);
                        bits = BitConverter.ToInt16(bytes, body + 14);
                        break;
                    // A data chunk seen before a usable fmt chunk, or one of another sample width,
                    // is skipped and the walk goes on.
                    case "data" when channels > 0 && (bits == 8 || bits == 16):
                        // A 16-bit chunk of 1000 bytes gives 500 samples, interleaved across the
                        // channels.
                        var samples = new float[size / (bits / 8)];
                        for (var i = 0; i < samples.Length; i++)
                            samples[i] = bits == 8
                                ? (bytes[body + i] - 128) / 128f
                                : BitConverter.ToInt16(bytes, body + 2 * i) / 32768f;
                        // Length is counted in frames, so 500 stereo samples make 250 frames.
                        var clip = AudioClip.Create(name, samples.Length / channels, channels, frequency, false);
                        clip.SetData(samples, 0);
                        return clip;
                }
                // An odd-sized body is followed by one pad byte, so a size of 7 moves the walk on
                // by 16 (8 + 7 + 1).
                chunk = body + size + (size & 1);
            }
            return null;
        }

        private static string ReadText(byte[] bytes, int offset) => System.Text.Encoding.ASCII.GetString(bytes, offset, 4);
    }
}
