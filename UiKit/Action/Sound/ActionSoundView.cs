/*
 * Plays the sound that the presenter state asks for, using its own audio sources manager. Show
 * creates the manager once and subscribes Render. Render looks up the playing tour's audio module,
 * starts a sound when its URL differs from the one playing, and stops it when the state has no
 * sound. Update sends Close once the started source stops playing, which gives a state without a
 * sound and so runs the stop branch.
 */
using Core.DefaultBehaviours;
using Core.TourModules.AudioModule;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using SharedGateways.Core;
using System;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace UiKit.Action.Sound
{
    public class ActionSoundView : BaseView, AudioModule.IAnotherSource
    {
        private readonly CompositeDisposable disposable = new ();
        [Inject]
        private ActionSoundPresenter actionSoundPresenter;
        [Inject]
        private CacheSupportAssetAccessor cacheSupportAssetAccessor;
        
        /// <summary>
        /// Action sounds play once, at full volume.
        /// </summary>
        private readonly TourAudioOptions audioOptions = new TourAudioOptions(isLooped: false, volume: 1f);
        private AudioSourcesManager audioSourcesManager;
        private AudioModule audioModule;
        /// <summary>
        /// URL of the sound now registered, or null when there is none; Render compares against it
        /// so the same sound is not restarted.
        /// </summary>
        private string audioKey;
        private AudioSource audioSource;

        public override void ClickClose()
        {
            if(!string.IsNullOrEmpty(audioKey))
                actionSoundPresenter.Dispatch(new ActionSoundIntent.Close());
        }

        public override void Hide()
        {
            actionSoundPresenter.Dispatch(new ActionSoundIntent.Close());
            disposable.Clear();
            audioSourcesManager?.Dispose();
        }

        public override void Show()
        {
            if (audioSourcesManager == null)
            {
                var audioModuleAssets = new DefaultAudioModuleAssetsProvider(cacheSupportAssetAccessor);
                audioSourcesManager = new AudioSourcesManager(new (), audioModuleAssets);
            }

            actionSoundPresenter.State
                .Subscribe(Render).AddTo(disposable);
        }

        private async void Render(ActionSoundState state)
        {
            if (state is null || state.TourObject is null)
            {
                audioModule = null;
            }
            else
            {
                state.TourObject.TryGetModule(out audioModule);
            }

            // Example: a second state with the same URL leaves the playing sound untouched. A new
            // URL pauses the old key before the new one is registered and played.
            if (state?.ActionSound != null && audioKey != state.ActionSound.url.AbsoluteUri)
            {
                if(!string.IsNullOrEmpty(audioKey))
                    audioSourcesManager.Pause(audioKey);
                // While its sound plays, the view joins the tour's audio module as another source;
                // it leaves the module in the stop branch.
                audioModule?.AddAnotherSource(this);
                audioKey = state.ActionSound.url.AbsoluteUri;
                audioSourcesManager.AddTourAudio(audioKey, new TourAudio(state.ActionSound.url, audioOptions), false);
                // audioSource stays null until playback begins, which keeps Update from closing the
                // sound too early on the earlier, paused source.
                audioSource = null;
                audioSource = await audioSourcesManager.Play(audioKey);
            }
            else if (state?.ActionSound == null && !string.IsNullOrEmpty(audioKey))
            {
                audioSourcesManager.Pause(audioKey);
                audioKey = null;
                audioSource = null;
                audioModule?.RemoveAnotherSource(this);
            }
        }

        private void Update()
        {
            if (!string.IsNullOrEmpty(audioKey) && audioSource != null && !audioSource.isPlaying)
                actionSoundPresenter.Dispatch(new ActionSoundIntent.Close());
        }
    }
}
