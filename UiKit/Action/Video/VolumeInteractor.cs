/*
 * Bridges the volume slider to stored settings by reading the volume, applying it to the audio
 * listener and saving it.
 */
using System;
using Domain.Entities;
using UiKit.Base;
using UiKit.Settings;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Action.Video
{
    public class VolumeInteractor : IVolumeInteractor
    {
        public VolumeInteractor(SettingsUseCase settingsUseCase)
        {
            this.settingsUseCase = settingsUseCase;
        }

        private readonly SettingsUseCase settingsUseCase;

        public IObservable<int> VolumeAsObservable()
        {
            // Emits the stored volume once at once, then re-reads it each time any setting
            // changes.
            return Observable.Merge(settingsUseCase
                    .ChangedSettingsAsObservable()
                    .Select(value => Configuration.Value<int>(Cfg.Volume)),
                Observable.Return(Configuration.Value<int>(Cfg.Volume)));
        }

        public void SetVolume(int value)
        {
            // Converts the 0–100 setting to the listener's 0–1 range as a float division, so 75
            // becomes 0.75 rather than 0.
            AudioListener.volume = (float)value / 100;
            settingsUseCase.SettingsSave(Cfg.Volume, value);
        }
    }
}
