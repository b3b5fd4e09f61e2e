/*
 * Tests the settings presenter and view. Changed values must appear in state as invariant-culture
 * strings and be written to the config file. Under a comma-decimal locale, text typed with a dot
 * is still read as shown.
 */
using System.Globalization;
using System.IO;
using Domain.Entities;
using Newtonsoft.Json.Linq;
using UiKit.Settings;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.UiKit
{
    public class SettingsTests
    {
        [Fact]
        public void AChangedValueIsShownAndSavedToTheConfigFile()
        {
            using var lobby = new Lobby();
            var before = lobby.Settings.State.Value;
            // The distance is kept in state as a string, so it is parsed with the invariant
            // culture before 1.5 is added.
            var distance = float.Parse(before.TeleportDistance, CultureInfo.InvariantCulture) + 1.5f;

            lobby.Settings.Dispatch(new SettingsIntent.ChangeTeleportDistance(distance));
            lobby.Settings.Dispatch(new SettingsIntent.ChangeTeleport(!before.Teleport));

            Assert.Equal(distance.ToString(CultureInfo.InvariantCulture), lobby.Settings.State.Value.TeleportDistance);
            Assert.Equal(!before.Teleport, lobby.Settings.State.Value.Teleport);
            // Reads the saved config JSON, whose keys are the Cfg member names.
            var saved = JObject.Parse(File.ReadAllText(AppPath.ConfigPath));
            Assert.Equal(distance, saved[nameof(Cfg.TeleportDistance)].Value<float>());
            Assert.Equal(!before.Teleport, saved[nameof(Cfg.Teleport)].Value<bool>());
        }

        [Fact]
        public void UnderACommaDecimalLocaleTheFieldsDotDecimalIsReadAsShown()
        {
            var culture = CultureInfo.CurrentCulture;
            // Switches the current culture to de-DE for this test only, and the finally restores
            // it even if an assert fails.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using var lobby = new Lobby();
                var view = new GameObject("Settings", typeof(RectTransform)).AddComponent<SettingsView>();
                lobby.Program.Container.Inject(view);
                view.Show();

                // "7.5" must stay 7.5 and not turn into 75 under the comma-decimal culture.
                view.TeleportDistanceOnEndEdit("7.5");
                Assert.Equal("7.5", lobby.Settings.State.Value.TeleportDistance);
                // Passing true raises the distance by one step, from 7.5 to 8.5, in both the state
                // and Cfg.
                view.TeleportDistanceChanged(true);
                Assert.Equal("8.5", lobby.Settings.State.Value.TeleportDistance);
                Assert.Equal(8.5f, Cfg.TeleportDistance.Value<float>());
                view.Hide();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
