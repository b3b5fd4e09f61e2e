/*
 * Settings screen view that renders SettingsState into a language dropdown, an azimuth toggle, a
 * teleport toggle, and a teleport-distance field with plus and minus buttons. It turns user edits
 * into settings intents. Show subscribes to the presenter's state and hooks the dropdown, and Hide
 * drops the subscriptions and unhooks it. A render flag set during Render stops change callbacks
 * from echoing displayed values back as intents, and language changes also show a toast.
 */
using System;
using System.Globalization;
using UiKit.Base;
using UiKit.Toast;
using UiKit.Utils;
using System.Linq;
using Domain.Entities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UiKit.Settings
{
    public class SettingsView : BaseView
    {
        [SerializeField] private UiKit.Utils.Dropdown dropdown;
        [SerializeField] private Toggle useAzimuth;
        [SerializeField] private Toggle teleportToggle;
        [SerializeField] private TMPro.TMP_InputField teleportDistance;
        [SerializeField] private Button teleportDistancePlus;
        [SerializeField] private Button teleportDistanceMinus;

        [Inject] private ToastPresenter toastPresenter;
        [Inject] private SettingsPresenter settingsPresenter;

        /// <summary>
        /// Holds the state subscriptions made by Show. Hide clears rather than disposes it, so a
        /// later Show can add to it again.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();
        /// <summary>
        /// True while Render writes controls, so the handlers ignore the change events those writes
        /// raise.
        /// </summary>
        private bool render;

        public override void Hide()
        {
            Unsubscribe();

            dropdown.OnValueChanged -= LanguageValueChanged;
        }

        public override void Show()
        {
            Subscribe(settingsPresenter.State);

            dropdown.OnValueChanged += LanguageValueChanged;
        }

        public override void ClickClose()
        {
        }

        private void Subscribe(IObservable<SettingsState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }

        private void Unsubscribe()
        {
            disposable.Clear();
        }

        private void Render(SettingsState state)
        {
            render = true;
            
            // A missing state or language table dispatches UpdateState and skips this render. The
            // interactor then emits, and the rebuilt state arrives through the same subscription.
            if (state == null || state.LangTable == null)
            {
                settingsPresenter.Dispatch(new SettingsIntent.UpdateState());
                render = false;
                return;
            }

            // One option per language name, in the dictionary's enumeration order.
            dropdown.Options = state.LangTable.Select(s => new TMPro.TMP_Dropdown.OptionData(s.Value)).ToList();

            // Selects the option whose name maps back to CurrentLanguage. First throws if none
            // matches, and with duplicate names IndexOf picks the first.
            dropdown.Value = dropdown.Options.IndexOf(dropdown.Options.First(opt =>
                GetLangIsoFromName(state.LangTable, opt.text) == state.CurrentLanguage));
            
            useAzimuth.isOn = state.UseAzimuth;
            teleportToggle.isOn = state.Teleport;
            // The distance controls are usable only while teleport is on.
            teleportDistancePlus.interactable = state.Teleport;
            teleportDistanceMinus.interactable = state.Teleport;
            teleportDistance.interactable = state.Teleport;
            teleportDistance.text = state.TeleportDistance.ToString(CultureInfo.InvariantCulture);
            
            render = false;
        }

        /// <summary>
        /// Maps the chosen name back to its key and dispatches only when it differs from the
        /// current language, then shows the toast.
        /// </summary>
        public void LanguageValueChanged(int index)
        {
            if (render)
                return;

            var langName = dropdown.Options[index].text;
            var currentLang = GetLangIsoFromName(settingsPresenter.State.Value.LangTable, langName);

            // Skipping the same language avoids a redundant dispatch and toast.
            if ((settingsPresenter.State.HasValue && settingsPresenter.State.Value.CurrentLanguage == currentLang))
                return;

            settingsPresenter.Dispatch(new SettingsIntent.ChangeLanguage(currentLang));
            ShowToast();
        }

        public void UseAzimuthOnValueChanged(bool value)
        {
            if (render)
                return;

            settingsPresenter.Dispatch(new SettingsIntent.ChangeUseAzimuth(value));
        }
        
        /// <summary>
        /// Toggles the distance controls immediately rather than waiting for the rebuilt state.
        /// </summary>
        public void TeleportToggleOnValueChanged(bool value)
        {
            if (render)
                return;

            teleportDistance.interactable = value;
            teleportDistancePlus.interactable = value;
            teleportDistanceMinus.interactable = value;
            settingsPresenter.Dispatch(new SettingsIntent.ChangeTeleport(value));
        }

        public void TeleportDistanceOnEndEdit(string value)
        {
            // Parsing uses the invariant culture, as the display does.
            if(!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var distance))
                return;

            // Negative input is clamped to 0 in both the field and the dispatched value;
            // unparsable text is left as typed and nothing is sent.
            if (distance < 0)
            {
                teleportDistance.text = "0";
                settingsPresenter.Dispatch(new SettingsIntent.ChangeTeleportDistance(0));
                return;
            }

            settingsPresenter.Dispatch(new SettingsIntent.ChangeTeleportDistance(distance));
        }
        
        /// <summary>
        /// Steps by 1 from the field's current text, with no upper bound. For example, "2.5" plus
        /// gives "3.5", "0.5" minus gives -0.5, which is clamped to 0, and unparsable text does
        /// nothing.
        /// </summary>
        public void TeleportDistanceChanged(bool plus)
        {
            if(!float.TryParse(teleportDistance.text, NumberStyles.Float, CultureInfo.InvariantCulture, out var distance))
                return;

            if (plus)
                distance++;
            else
            {
                distance--;

                if (distance < 0)
                    distance = 0;
            }
            
            teleportDistance.text = distance.ToString(CultureInfo.InvariantCulture);
            settingsPresenter.Dispatch(new SettingsIntent.ChangeTeleportDistance(distance));
        }

        /// <summary>
        /// Reverse lookup from display name to key: the first pair with that name wins, and it
        /// throws if there is none.
        /// </summary>
        string GetLangIsoFromName(System.Collections.Generic.IDictionary<string, string> langTable, string langName)
        {
            return langTable.First(pair => pair.Value == langName).Key;
        }

        /// <summary>
        /// Sends a localized message through the toast presenter with the long duration.
        /// </summary>
        private void ShowToast()
        {
            var toast = Toast.Toast.InfoToast(Localization.Localized(R.ContentWasChangeByLanguage), Toast.Toast.Long);

            toastPresenter.Dispatch(new ToastIntent.ShowToast(toast));
        }
    }
}
