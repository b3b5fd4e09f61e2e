using System.Globalization;
using System.IO;
using Domain.Entities;
using Newtonsoft.Json.Linq;
using UiKit.Settings;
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
            var distance = float.Parse(before.TeleportDistance, CultureInfo.InvariantCulture) + 1.5f;

            lobby.Settings.Dispatch(new SettingsIntent.ChangeTeleportDistance(distance));
            lobby.Settings.Dispatch(new SettingsIntent.ChangeTeleport(!before.Teleport));

            Assert.Equal(distance.ToString(CultureInfo.InvariantCulture), lobby.Settings.State.Value.TeleportDistance);
            Assert.Equal(!before.Teleport, lobby.Settings.State.Value.Teleport);
            var saved = JObject.Parse(File.ReadAllText(AppPath.ConfigPath));
            Assert.Equal(distance, saved[nameof(Cfg.TeleportDistance)].Value<float>());
            Assert.Equal(!before.Teleport, saved[nameof(Cfg.Teleport)].Value<bool>());
        }
    }
}
