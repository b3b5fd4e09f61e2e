/*
 * Passes settings calls straight to the injected SettingsUseCase and keeps no state or logic of
 * its own: saving a value under a Cfg key, requesting an update, and exposing the use case's
 * change stream.
 */
using System;
using Domain.Entities;
using UiKit.Base;
using UniRx;

namespace UiKit.Settings
{
    public class SettingsInteractor: ISettingsInteractor
    {
        private readonly SettingsUseCase settingsUseCase;

        public SettingsInteractor(SettingsUseCase settingsUseCase)
        {
            this.settingsUseCase = settingsUseCase;
        }
        
        public void SetSettings<T>(Cfg cfg, T value)
        {
            settingsUseCase.SettingsSave(cfg, value);
        }
        
        public void UpdateSettings()
        {
            settingsUseCase.UpdateSettings();
        }
        
        public IObservable<Unit> ChangedSettingsAsObservable()
        {
            return settingsUseCase.ChangedSettingsAsObservable();
        }
    }
}
