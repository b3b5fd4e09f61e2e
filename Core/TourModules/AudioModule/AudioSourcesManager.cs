/*
 * Keeps one AudioSource per key on the host. Play loads the clip through the provider on first
 * use, then starts or resumes the source; Pause halts it. Each Sound tracks whether it is wanted
 * and whether it is paused, so Pause during a load leaves the sound silent once the clip arrives.
 * Dispose cancels loads in progress and renews the token for later use.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Core.DefaultBehaviours;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Core.TourModules.AudioModule
{
    /// <summary>
    /// Sounds by key, each on an audio source of the host, its clip loaded when first played; a
    /// sound paused before its clip is loaded stays paused. Dispose removes the sources and keeps
    /// the host, so the manager can be used again.
    /// </summary>
    public class AudioSourcesManager : IDisposable
    {
        private readonly GameObject host;
        private readonly DefaultAudioModuleAssetsProvider assets;
        private readonly Dictionary<string, Sound> sounds = new Dictionary<string, Sound>();
        /// <summary>
        /// Renewed in Dispose, so a Play after Dispose gets a live token.
        /// </summary>
        private CancellationTokenSource lifetime = new CancellationTokenSource();

        public AudioSourcesManager(GameObject host, DefaultAudioModuleAssetsProvider assets)
        {
            this.host = host;
            this.assets = assets;
        }

        /// <summary>
        /// play: start it at once.
        /// </summary>
        public void AddTourAudio(string key, TourAudio audio, bool play)
        {
            // A key added again keeps its first source and options; only the play flag is acted
            // on.
            if (!sounds.ContainsKey(key))
            {
                var source = host.AddComponent<AudioSource>();
                source.loop = audio.Options.IsLooped;
                source.volume = audio.Options.Volume;
                sounds[key] = new Sound(audio, source);
            }
            if (play)
                Play(key).ToObservable().Subscribe(_ => { }, e => Debug.LogException(e));
        }

        public async UniTask<AudioSource> Play(string key)
        {
            // An unknown key makes the indexer throw KeyNotFoundException.
            var sound = sounds[key];
            // Set before the await, so a Pause during the load clears it and the load ends without
            // sound.
            sound.Wanted = true;
            if (sound.Source.clip == null)
                sound.Source.clip = await assets.GetClip(sound.Audio.Uri, lifetime.Token);
            if (sound.Wanted && !sound.Source.isPlaying)
            {
                // UnPause resumes from where the sound stopped, and Play starts it from the
                // beginning.
                if (sound.Paused)
                    sound.Source.UnPause();
                else
                    sound.Source.Play();
                sound.Paused = false;
            }
            return sound.Source;
        }

        public void Pause(string key)
        {
            if (!sounds.TryGetValue(key, out var sound))
                return;
            // A sound still loading is only marked unwanted, since its source is not yet playing.
            sound.Wanted = false;
            if (sound.Source.isPlaying)
            {
                sound.Source.Pause();
                sound.Paused = true;
            }
        }

        public void Dispose()
        {
            // Cancelling makes the pending GetClip awaits throw.
            lifetime.Cancel();
            lifetime = new CancellationTokenSource();
            foreach (var sound in sounds.Values)
                Object.Destroy(sound.Source);
            sounds.Clear();
        }

        private class Sound
        {
            public readonly TourAudio Audio;
            public readonly AudioSource Source;
            /// <summary>
            /// Wanted is whether the last call was Play and not Pause. Paused is whether the source
            /// is halted mid-sound and should resume rather than restart.
            /// </summary>
            public bool Wanted;
            public bool Paused;

            public Sound(TourAudio audio, AudioSource source)
            {
                Audio = audio;
                Source = source;
            }
        }
    }
}
