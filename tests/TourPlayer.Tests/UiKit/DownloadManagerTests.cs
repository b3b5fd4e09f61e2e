/*
 * Exercises the download manager's presenter and view against a Lobby: offline and downloading
 * groups, server-side updates, pause and resume, delete-all, and row reuse in the view.
 * DownloadTwo is the shared setup; it downloads tours 101 and 102 and returns the manager's state
 * property once both show as offline. Status reads a tour's status from one group, or gives null
 * when the tour is not in it. Tests either dispatch intents or call use cases directly, then poll
 * state with RunUntil.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.Entities;
using Domain.UseCases.CachingCases;
using Newtonsoft.Json.Linq;
using TMPro;
using TourPlayer.Tests.Gateways;
using UiKit.DownloadManager;
using UiKit.Folder;
using UniRx;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.UiKit
{
    public class DownloadManagerTests
    {
        private static DownloadTour Download(Lobby lobby) => lobby.Program.Resolve<DownloadTour>();

        /// <summary>Downloads the tours 101 and 102 and waits until the download manager lists both offline.</summary>
        private static ReactiveProperty<DownloadManagerState> DownloadTwo(Lobby lobby)
        {
            // Waiting for 102 in the database ensures the tour list has synced before the
            // downloads start.
            Assert.True(Lobby.RunUntil(() => lobby.Program.Badge(102).Id == 102));
            Download(lobby).Execute(101, 1024);
            Download(lobby).Execute(102, 1024);
            var state = lobby.DownloadManager.State;
            // state.Value is null until the manager first publishes, hence the null-conditional.
            Assert.True(Lobby.RunUntil(() => state.Value?.offlineTours.Count == 2 &&
                                             state.Value.offlineTours.Values.All(t => t.PersistenceStatus is TourPersistenceStatus.Offline)));
            return state;
        }

        private static TourPersistenceStatus Status(Dictionary<int, TourBadge> group, int tourId) =>
            group.TryGetValue(tourId, out var badge) ? badge.PersistenceStatus : null;

        [Fact]
        public void ADownloadedTourTheServerUpdatedIsOfferedForUpdateWithItsNewSize()
        {
            using var lobby = new Lobby();
            var state = DownloadTwo(lobby);
            // Moving 102's update time on the server and reloading makes the stored copy outdated.
            lobby.Program.ChangeServerData(json => json["tours"].Single(t => (int) t["id"] == 102)["updated"] = "2024-09-01T10:00:00Z");

            lobby.Folder.Dispatch(new FolderIntent.RefreshPortfolioEstates());

            // The Deprecated status must carry a positive size for the update.
            Assert.True(Lobby.RunUntil(() => state.Value.offlineTours[102].PersistenceStatus is TourPersistenceStatus.Deprecated {TargetSizeAfterUpdate: > 0}));
            Assert.Equal(new[] {102}, state.Value.GetTourDeprecated().Select(t => t.Id));
            Assert.IsType<TourPersistenceStatus.Offline>(state.Value.offlineTours[101].PersistenceStatus);
            // Only 102 is outdated: 101 stays Offline and nothing is downloading.
            Assert.Empty(state.Value.downloadingNowTours);
            Assert.True(lobby.OpenDownloadManager.State.Value.ShowDownloadManagerButton);
        }

        [Fact]
        public void APausedDownloadStaysOnlineUntilResumed()
        {
            using var lobby = new Lobby();
            Assert.True(Lobby.RunUntil(() => lobby.Program.Badge(104).Id == 104));
            var state = lobby.DownloadManager.State;

            lobby.DownloadManager.Dispatch(new DownloadManagerIntent.Resume(104, 1024));
            Assert.True(Lobby.RunUntil(() => state.Value != null && Status(state.Value.downloadingNowTours, 104) is TourPersistenceStatus.Downloading));
            lobby.DownloadManager.Dispatch(new DownloadManagerIntent.Pause(104));

            // Pausing puts the database badge back to Online at once. The half-second wait then
            // checks that no late progress turns it back.
            Assert.IsType<TourPersistenceStatus.Online>(lobby.Program.Badge(104).PersistenceStatus);
            Lobby.RunUntil(() => false, 500);
            Assert.IsType<TourPersistenceStatus.Online>(lobby.Program.Badge(104).PersistenceStatus);
            // A paused tour is in neither the offline group nor, as Online, a finished download.
            Assert.False(state.Value.offlineTours.ContainsKey(104));

            lobby.DownloadManager.Dispatch(new DownloadManagerIntent.Resume(104, 1024));

            Assert.True(Lobby.RunUntil(() => Status(state.Value.offlineTours, 104) is TourPersistenceStatus.Offline));
            // Once finished, the tour leaves the downloading group.
            Assert.False(state.Value.downloadingNowTours.ContainsKey(104));
        }

        [Fact]
        public void DeleteAllEmptiesTheOfflineGroupBehindTheBlockOverlay()
        {
            using var lobby = new Lobby();
            var state = DownloadTwo(lobby);
            var blocked = new List<bool>();
            // Every Show value the block overlay publishes is recorded, so the test can see it
            // raised during the deletion and lowered at the end.
            using var record = lobby.Block.State.Subscribe(s => blocked.Add(s.Show));

            lobby.DownloadManager.Dispatch(new DownloadManagerIntent.DeleteAll(state.Value.offlineTours.Keys.ToArray()));

            Assert.True(Lobby.RunUntil(() => state.Value.offlineTours.Count == 0 && !lobby.Block.State.Value.Show));
            Assert.Contains(true, blocked);
            Assert.False(blocked.Last());
            Assert.IsType<TourPersistenceStatus.Online>(lobby.Program.Badge(101).PersistenceStatus);
            // With nothing offline, the button that opens the manager is hidden.
            Assert.False(lobby.OpenDownloadManager.State.Value.ShowDownloadManagerButton);
        }

        [Fact]
        public void TheViewCountsEachGroupAndShowsAReusedRowAgain()
        {
            using var lobby = new Lobby();
            // The view needs a RectTransform. Injecting from the program's container supplies its
            // dependencies, since no scene does it here.
            var view = new GameObject("DownloadManager", typeof(RectTransform)).AddComponent<DownloadManagerView>();
            lobby.Program.Container.Inject(view);
            view.Show();
            // The offlineSize text has the form count (size MB), and the small sample files round
            // to 0MB.
            string Offline() => view.transform.Find("offlineSize").GetComponent<TextMeshProUGUI>().text;
            int Rows() => view.transform.Find("parentOffline").GetComponentsInChildren<DownloadManagerElementUI>().Length;
            Assert.True(Lobby.RunUntil(() => lobby.Program.Badge(102).Id == 102));

            Download(lobby).Execute(101, 1024);
            Download(lobby).Execute(102, 1024);
            Assert.True(Lobby.RunUntil(() => Offline() == "2 (0MB)" && lobby.Program.Badge(102).PersistenceStatus is TourPersistenceStatus.Offline));
            Assert.Equal(2, Rows());
            // With rows present, the empty-manager placeholder stays hidden.
            Assert.False(view.transform.Find("managerIsEmpty").gameObject.activeSelf);

            // Deleting 102 must drop one row and lower the count to 1.
            Program.Await(lobby.Program.Resolve<DeleteTour>().Execute(102));
            Assert.True(Lobby.RunUntil(() => Offline() == "1 (0MB)"));
            Assert.Equal(1, Rows());

            // Downloading 102 again must bring back a second visible row, so a row reused after
            // the deletion is shown rather than left hidden.
            Download(lobby).Execute(102, 1024);
            Assert.True(Lobby.RunUntil(() => Offline() == "2 (0MB)"));
            Assert.Equal(2, Rows());
            view.Hide();
        }
    }
}
