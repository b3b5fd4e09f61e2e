/*
 * Tests the update check. Offer edits the Windows player entry in the server data to a given
 * version, critical flag and message. Check dispatches a check and returns the next state. A
 * skipped version is stored under "skip_version" and silences a later non-critical offer, but not
 * a critical one.
 */
using App.Ui.Update;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.UiKit
{
    public class UpdateTests
    {
        private static void Offer(Lobby lobby, string version, bool critical) => lobby.Program.ChangeServerData(json =>
        {
            // Edits the server's Windows player entry in place, setting the version, the critical
            // flag and an English message.
            var player = json["software"]["windowsplayer"];
            player["current_version"] = version;
            player["critical"] = critical;
            player["message"] = new JObject {["en"] = "Faster downloads"};
        });

        private static UpdateState Check(Lobby lobby)
        {
            var before = lobby.Update.State.Value;
            lobby.Update.Dispatch(new UpdateIntent.CheckForUpdate());
            // Waits for a new state object, since the comparison is by reference. A check that
            // leaves the same state object times out.
            Assert.True(Lobby.RunUntil(() => lobby.Update.State.Value != before));
            return lobby.Update.State.Value;
        }

        [Fact]
        public void ANewerVersionIsOfferedWithItsMessageAndLinkUntilSkipped()
        {
            using var lobby = new Lobby();
            // The server's default version is not newer, so no update is offered before the offer
            // is made.
            Assert.False(Check(lobby).UpdateAvailable);
            Offer(lobby, "9.0.0", false);

            var offer = Check(lobby);

            Assert.True(offer.UpdateAvailable);
            Assert.False(offer.IsCritical);
            Assert.Equal("Faster downloads", offer.Message);
            Assert.Equal("https://example.com/player/setup.exe", offer.UpdUrl);

            lobby.Update.Dispatch(new UpdateIntent.Skip());
            // Skip is stored asynchronously, so the test waits for the PlayerPrefs value.
            Assert.True(Lobby.RunUntil(() => PlayerPrefs.GetString("skip_version") == "9.0.0"));
            Assert.False(Check(lobby).UpdateAvailable);
        }

        [Fact]
        public void ACriticalUpdateCannotBeSkipped()
        {
            using var lobby = new Lobby();
            Offer(lobby, "9.0.0", true);
            lobby.Update.Dispatch(new UpdateIntent.Skip());
            Assert.True(Lobby.RunUntil(() => PlayerPrefs.GetString("skip_version") == "9.0.0"));

            var offer = Check(lobby);

            // Even with 9.0.0 stored as skipped, the critical flag keeps the update offered.
            Assert.True(offer.UpdateAvailable);
            Assert.True(offer.IsCritical);
        }
    }
}
