using System.Globalization;
using Domain.Contracts;
using TourPlayer.Tests.Gateways;
using UiKit.Auth;
using UiKit.Logout;
using UiKit.TabEstates;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.UiKit
{
    public class AccountTests
    {
        [Fact]
        public void TheRightPasswordSignsIn()
        {
            using var lobby = new Lobby();
            Assert.False(lobby.Auth.State.Value.HasCredentials);

            lobby.Auth.Dispatch(new AuthIntent.AuthSubmit("agent", "agent-pass"));

            Assert.True(Lobby.RunUntil(() => lobby.Auth.State.Value.HasCredentials));
            Assert.Null(lobby.Auth.State.Value.AuthProblem);
            // Logout state holds credentials as an either, where right is a signed-in account and
            // left the reason there is none.
            Assert.True(lobby.Logout.State.Value.EitherCredentials.TryGetRight(out var credentials));
            Assert.Equal("Alex Agent", credentials.Name);
            // The name is also persisted to player prefs, which is what a restart reads.
            Assert.Equal("Alex Agent", PlayerPrefs.GetString("creds_name"));
        }

        [Fact]
        public void AWrongPasswordShowsTheServersText()
        {
            using var lobby = new Lobby();

            lobby.Auth.Dispatch(new AuthIntent.AuthSubmit("agent", "wrong"));

            Assert.True(Lobby.RunUntil(() => lobby.Auth.State.Value.AuthProblem != null));
            var problem = Assert.IsType<AuthProblem.MessageException>(lobby.Auth.State.Value.AuthProblem);
            // Trim allows whitespace around the server's text.
            Assert.Equal("Wrong login or password", problem.Message.Trim());
            Assert.False(lobby.Auth.State.Value.HasCredentials);
        }

        [Fact]
        public void LogoutForgetsTheAccountAndGoesBackToThePortfolio()
        {
            using var lobby = new Lobby();
            lobby.LogIn();
            lobby.Tabs.Dispatch(new TabEstatesIntent.ChangeTab(false));
            Assert.False(lobby.Tabs.State.Value.ShowPortfolioEstates);

            // The tab switch takes effect at once, without RunUntil, while the credentials are
            // cleared later and must be polled.
            lobby.Tabs.Dispatch(new TabEstatesIntent.ToPortfolioIfNotPortfolio());
            lobby.Logout.Dispatch(new LogoutIntent.Logout());

            Assert.True(lobby.Tabs.State.Value.ShowPortfolioEstates);
            Assert.True(Lobby.RunUntil(() => lobby.Logout.State.Value.EitherCredentials.TryGetLeft(out var e) && e is NoCredentials));
            Assert.Equal(AuthState.NoCredentials, lobby.Auth.State.Value);
            // Logout removes the stored token from player prefs.
            Assert.False(PlayerPrefs.HasKey("creds_token"));
        }

        [Fact]
        public void ARememberedLoginOutlivesALocaleChange()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // This culture's default calendar differs from en-US, so any culture-dependent
                // stored value would fail to read back after the switch.
                CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
                using (var lobby = new Lobby())
                    lobby.LogIn();
                CultureInfo.CurrentCulture = new CultureInfo("en-US");

                // The restart keeps the stored prefs, so credentials written under the first
                // culture must still read as signed in.
                using var restarted = new Program(keepSettings: true);

                Assert.True(restarted.Resolve<AuthPresenter>().State.Value.HasCredentials);
            }
            finally
            {
                // The culture is restored even when an assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
