/*
 * Writes settings to Configuration and announces changes on a single Unit stream. SettingsSave
 * sets the value, saves the whole configuration through a JSON serializer, then signals.
 * UpdateSettings signals without saving, so listeners simply re-read the current values.
 */
using Domain.Contracts.Legacy;
using Domain.Entities;
using UiKit.Utils;
using System;
using System.Collections.Generic;
using UniRx;

namespace UiKit.Settings
{
    public class SettingsUseCase
    {
        private Subject<Unit> subjectSettings = new Subject<Unit>();

        public void SettingsSave<T>(Cfg cfg, T value)
        {
            Configuration.Set(cfg, value);
            Configuration.Save(new CompositionRoot.JsonSerializer());
            // Signals only after Set and Save, so listeners read the new value.
            subjectSettings.OnNext(Unit.Default);
        }

        public void UpdateSettings()
        {
            subjectSettings.OnNext(Unit.Default);
        }

        public IObservable<Unit> ChangedSettingsAsObservable()
        {
            return subjectSettings;
        }
    }
}
