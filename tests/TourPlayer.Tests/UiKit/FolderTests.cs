/*
 * Covers the estate folder screen through its presenter: the portfolio and user tabs, opening an
 * estate on its tours and going back, a tour's status while it downloads, a down server, and a
 * stored login that the server rejects. Titles turns folder state into estate titles, or null
 * while no list is loaded, so RunUntil can wait for the two sample estates. The last test binds a
 * bare badge component twice with a default badge, without a Lobby.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Entities;
using UiKit.Auth;
using UiKit.Folder;
using UiKit.TabEstates;
using UniRx;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.UiKit
{
    public class FolderTests
    {
        /// <summary>
        /// Null while Estates is null, which the callers' ?.Length == 2 treats as not loaded yet.
        /// </summary>
        private static string[] Titles(FolderState state) => state.Estates?.Select(e => e.Title).ToArray();

        [Fact]
        public void ThePortfolioTabListsThePortfolioEstates()
        {
            using var lobby = new Lobby();

            Assert.True(Lobby.RunUntil(() => Titles(lobby.Folder.State.Value)?.Length == 2));
            Assert.Equal(new[] {"Harbour View Residences", "Maple Cottage"}, Titles(lobby.Folder.State.Value));
            Assert.False(lobby.Folder.State.Value.IsLoading);
        }

        [Fact]
        public void TheUserTabAsksToSignInThenListsTheUsersEstates()
        {
            using var lobby = new Lobby();

            // Switching to the user tab while signed out sets the Auth flag that asks for sign-in.
            lobby.Tabs.Dispatch(new TabEstatesIntent.ChangeTab(false));
            Assert.True(Lobby.RunUntil(() => lobby.Folder.State.Value.Auth));

            lobby.LogIn();
            Assert.True(Lobby.RunUntil(() => Titles(lobby.Folder.State.Value)?.Length == 2));
            Assert.Equal(new[] {"Elm Street 12", "Birch Lane 3"}, Titles(lobby.Folder.State.Value));
            // After sign-in the flag drops and the agent's own two estates replace the prompt.
            Assert.False(lobby.Folder.State.Value.Auth);

            lobby.Folder.Dispatch(new FolderIntent.ShowTours(11, "Elm Street 12"));
            Assert.True(Lobby.RunUntil(() => lobby.Folder.State.Value.Tours?.Length == 2));
            Assert.Equal(new[] {"Elm Street 12, living room", "Elm Street 12, kitchen"}, lobby.Folder.State.Value.Tours.Select(t => t.Title));
        }

        [Fact]
        public void AnInvalidRememberedLoginLogsOutOnce()
        {
            using var lobby = new Lobby(() =>
            {
                PlayerPrefs.SetInt("creds_id", 7);
                PlayerPrefs.SetString("creds_name", "Alex Agent");
                PlayerPrefs.SetString("creds_email", "agent@example.com");
                PlayerPrefs.SetString("creds_token", "stale");
            });
            lobby.Tabs.Dispatch(new TabEstatesIntent.ChangeTab(false));

            // The stored login counts as signed in at first; using it against the server then
            // removes the token and asks for sign-in again.
            Assert.True(lobby.Auth.State.Value.HasCredentials);
            Assert.True(Lobby.RunUntil(() => !PlayerPrefs.HasKey("creds_token")));
            Assert.True(Lobby.RunUntil(() => lobby.Folder.State.Value.Auth));
        }

        [Fact]
        public void AnEstateOpensOnItsToursAndBackReturnsToTheEstates()
        {
            using var lobby = new Lobby();
            Assert.True(Lobby.RunUntil(() => Titles(lobby.Folder.State.Value)?.Length == 2));

            lobby.Folder.Dispatch(new FolderIntent.ShowTours(2, "Maple Cottage"));

            // ProblemTour must be null as well, so that a failed load cannot pass as the expected
            // list.
            Assert.True(Lobby.RunUntil(() => lobby.Folder.State.Value.Tours?.Length == 3 && lobby.Folder.State.Value.ProblemTour == null));
            Assert.Equal("Maple Cottage", lobby.Folder.State.Value.BackTitle);
            Assert.Equal(new[] {201, 202, 501}, lobby.Folder.State.Value.Tours.Select(t => t.Id));
            Assert.Equal("Maple Cottage, garden", lobby.Folder.State.Value.Tours[1].Title);

            lobby.Folder.Dispatch(new FolderIntent.Back());

            Assert.True(Lobby.RunUntil(() => Titles(lobby.Folder.State.Value)?.Length == 2));
            // Going back clears the back title as well as restoring the estates.
            Assert.Null(lobby.Folder.State.Value.BackTitle);
        }

        [Fact]
        public void ATourBadgeFollowsItsDownloadToOffline()
        {
            using var lobby = new Lobby();
            lobby.Folder.Dispatch(new FolderIntent.ShowTours(2, "Maple Cottage"));
            Assert.True(Lobby.RunUntil(() => lobby.Folder.State.Value.Tours?.Length == 3 && lobby.Folder.State.Value.ProblemTour == null));
            TourPersistenceStatus Status() => lobby.Folder.State.Value.Tours.Single(t => t.Id == 201).PersistenceStatus;
            Assert.IsType<TourPersistenceStatus.Online>(Status());
            var shown = new List<TourPersistenceStatus>();
            // Every published state is recorded, so the passing Downloading status is seen even
            // though the final one is Offline.
            using var record = lobby.Folder.State.Subscribe(state => shown.Add(state.Tours?.FirstOrDefault(t => t.Id == 201).PersistenceStatus));

            lobby.Folder.Dispatch(new FolderIntent.Download(201));

            Assert.True(Lobby.RunUntil(() => Status() is TourPersistenceStatus.Offline));
            Assert.Contains(shown, status => status is TourPersistenceStatus.Downloading);
            // An offline tour keeps its downloaded byte count.
            Assert.True(Status().DownloadedBytes > 0);

            lobby.Folder.Dispatch(new FolderIntent.Delete(201));

            // Deleting returns the badge to Online with zero bytes.
            Assert.True(Lobby.RunUntil(() => Status() is TourPersistenceStatus.Online {DownloadedBytes: 0}));
        }

        [Fact]
        public void ADownServerKeepsTheCachedEstatesWithAToastAndFailsASignIn()
        {
            using var lobby = new Lobby();
            Assert.True(Lobby.RunUntil(() => Titles(lobby.Folder.State.Value)?.Length == 2));
            // The server is stopped only after the list has loaded, so that list is what stays
            // cached.
            lobby.Program.Server.Stop();

            lobby.Folder.Dispatch(new FolderIntent.RefreshPortfolioEstates());

            Assert.True(Lobby.RunUntil(() => lobby.Folder.State.Value.Toast != null));
            // The toast is the localized bad-connection text. The cached estates stay at two, and
            // no estate problem is set.
            Assert.Equal(Localization.Localized(R.BAD_CONNECTION_YES_IT_MY_FAULT_NODE_DEDICATED), lobby.Folder.State.Value.Toast);
            Assert.Equal(2, Titles(lobby.Folder.State.Value).Length);
            Assert.Null(lobby.Folder.State.Value.ProblemEstate);

            lobby.Auth.Dispatch(new AuthIntent.AuthSubmit("agent", "agent-pass"));
            // Without a server, sign-in fails as a network problem rather than as a message from
            // the server.
            Assert.True(Lobby.RunUntil(() => lobby.Auth.State.Value.AuthProblem is AuthProblem.NetworkException));
        }

        [Fact]
        public void ABadgeOfAListStillLoadingIsBoundAgainWithoutAStatus()
        {
            var badge = new GameObject("badge").AddComponent<global::UiKit.BadgesComponents.TourStatusBadge>();
            // Binding default twice must not throw, as happens when a list that is still loading
            // binds its badges again.
            badge.BindTourBadge(default);
            badge.BindTourBadge(default);
            // The badge object is destroyed so it does not stay in the scene for later tests.
            Object.Destroy(badge.gameObject);
        }
    }
}
