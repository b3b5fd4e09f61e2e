using System.Collections.Generic;
using Core.DefaultBehaviours;
using Core.TourBuilder;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;

namespace Core.TourModules.AudioModule
{
    /// <summary>
    /// The tour's own sound, played from the start of the tour and paused while another source (an
    /// action's sound or video) plays.
    /// </summary>
    public class AudioModule : ITourModule
    {
        private const string Key = "tour";

        private readonly TourAudio audio;
        private readonly DefaultAudioModuleAssetsProvider assets;
        private readonly HashSet<IAnotherSource> others = new HashSet<IAnotherSource>();
        private AudioSourcesManager sources;

        public AudioModule(TourAudio audio, DefaultAudioModuleAssetsProvider assets)
        {
            this.audio = audio;
            this.assets = assets;
        }

        public void AddAnotherSource(IAnotherSource source)
        {
            if (others.Add(source) && others.Count == 1)
                sources.Pause(Key);
        }

        public void RemoveAnotherSource(IAnotherSource source)
        {
            if (others.Remove(source) && others.Count == 0)
                sources.Play(Key).ToObservable().Subscribe(_ => { }, e => Debug.LogException(e));
        }

        public void Bind(ITourComposition composition)
        {
            var host = new GameObject("Tour audio");
            host.transform.SetParent(composition.Root, false);
            sources = new AudioSourcesManager(host, assets);
            sources.AddTourAudio(Key, audio, true);
        }

        public void Dispose()
        {
            sources?.Dispose();
        }

        /// <summary>
        /// A sound of its own that the tour's sound gives way to.
        /// </summary>
        public interface IAnotherSource
        {
        }
    }
}
