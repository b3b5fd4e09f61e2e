/*
 * Shows one popup action as a clickable button and opens its link when clicked. SetInfo sets the
 * text colour, then picks a private overload by the button's concrete type; that overload stores
 * the URI that Click later opens.
 */
using System;
using Core.TourModules.ActionModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Action.Popup
{
    public class PopupButton : MonoBehaviour
    {
        [SerializeField] private Image button;
        [SerializeField] private TextMeshProUGUI text;
        private Uri uri;

        public void SetInfo(IButtonActionPopup info, Color textColor)
        {
            text.color = textColor;
            // Any other IButtonActionPopup type matches no case, leaving label, button colour and
            // uri as they were.
            switch (info)
            {
                case ButtonActionPopup buttonActionPopup:
                    SetInfo(buttonActionPopup);
                    break;
                case ButtonActionPopupTour buttonActionPopupTour:
                    SetInfo(buttonActionPopupTour);
                    break;
            }
        }

        private void SetInfo(ButtonActionPopup info)
        {
            var lang = Domain.Entities.Configuration.Value<string>(Domain.Entities.Cfg.Lang);
            // Falls back to the URL host when the button has no text or no language is configured.
            text.text = info.text.HasValue && !string.IsNullOrEmpty(lang)
                ? info.text.Value.GetForLocaleOrDefault(lang)
                : info.url.Host;
            uri = info.url;
            button.color = info.color;
        }

        private void SetInfo(ButtonActionPopupTour info)
        {
            var lobbyUrl = Domain.Entities.Configuration.Value<string>(Domain.Entities.Cfg.AppDomain);
            var baseUri = new Uri(lobbyUrl, UriKind.Absolute);
            // The leading slash makes "/tour/{id}" replace any path on the configured domain,
            // keeping only its scheme, host and port.
            uri = new Uri(baseUri,
                string.Format("/tour/{0}", info.tourId));
            button.color = Color.gray;
            text.text = lobbyUrl;
        }

        public void Click()
        {
            Application.OpenURL(uri.AbsoluteUri);
        }
    }
}
