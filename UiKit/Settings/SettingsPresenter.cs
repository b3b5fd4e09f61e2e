/*
 * Presenter for the settings screen that sends each change intent to the interactor and rebuilds
 * the whole SettingsState from the current configuration. Bind publishes a state first, then
 * subscribes one typed handler per intent type, and rebuilds the state whenever the interactor
 * reports a change. So a change reaches the view as a fresh state only after the interactor emits
 * on its changed-settings stream.
 */
using System.Globalization;
using Domain.Entities;
using UiKit.Base;
using UniRx;

namespace UiKit.Settings
{
    public class SettingsPresenter : Presenter<SettingsState, SettingsIntent, ISettingsInteractor>
    {
        public SettingsPresenter(ISettingsInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // Built before any subscription, so a state exists before the first intent is handled.
            SetStateAsInConfig();

            // Each filter-then-cast pair selects one intent type. All four change intents go to
            // the generic ChangeSettings, which infers T from the intent's ChangeSettings<T> base.
            intents.Where(intent => intent is SettingsIntent.ChangeUseAzimuth)
                .Select(intent => (SettingsIntent.ChangeUseAzimuth)intent)
                .Subscribe(ChangeSettings);

            intents.Where(intent => intent is SettingsIntent.ChangeLanguage)
                .Select(intent => (SettingsIntent.ChangeLanguage)intent)
                .Subscribe(ChangeSettings);

            intents.Where(intent => intent is SettingsIntent.ChangeTeleport)
                .Select(intent => (SettingsIntent.ChangeTeleport)intent)
                .Subscribe(ChangeSettings);
            
            intents.Where(intent => intent is SettingsIntent.ChangeTeleportDistance)
                .Select(intent => (SettingsIntent.ChangeTeleportDistance)intent)
                .Subscribe(ChangeSettings);

            // UpdateState changes no value; it only makes the interactor emit, which rebuilds the
            // state from configuration.
            intents.Where(intent => intent is SettingsIntent.UpdateState)
                .Select(intent => (SettingsIntent.UpdateState)intent)
                .Subscribe(UpdateState);
            
            interactor.ChangedSettingsAsObservable().Subscribe(SetStateAsInConfig);
        }

        private void SetStateAsInConfig(Unit obj)
        {
            SetStateAsInConfig();
        }

        private void UpdateState(SettingsIntent.UpdateState obj)
        {
            interactor.UpdateSettings();
        }

        private void ChangeSettings<T>(SettingsIntent.ChangeSettings<T> changeSettings)
        {
            interactor.SetSettings(changeSettings.Cfg, changeSettings.Value);
        }

        /// <summary>
        /// The distance is formatted with invariant culture, so 2.5 becomes "2.5", matching the
        /// view's invariant parsing.
        /// </summary>
        private void SetStateAsInConfig()
        {
            SetState(new SettingsState(
                Localization.LangTable,
                Configuration.Value<string>(Cfg.Lang),
                Configuration.Value<bool>(Cfg.UseAzimuth),
                Configuration.Value<bool>(Cfg.Teleport),
                Configuration.Value<float>(Cfg.TeleportDistance).ToString(CultureInfo.InvariantCulture)
            ));
        }
    }
}
