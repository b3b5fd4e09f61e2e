using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Entities;
using TMPro;
using UiKit.DownloadManager;
using UiKit.Navigator;
using UniRx;
using UnityEngine;
using Xunit;
using Zenject;

namespace TourPlayer.Tests.UiKit
{
    public class DownloadManagerTests
    {
        private static void SetStatus(Lobby lobby, int tourId, TourPersistenceStatus status) =>
            lobby.Program.Tours.SetTour(lobby.Program.Badge(tourId).CopyWithChangedStatus(status));

        private sealed class Navigator : ILobbyNavigator
        {
            public void ShowWindow<T>() where T : global::UiKit.Base.BaseView { }
            public void HideWindowOrPanel<T>() where T : global::UiKit.Base.BaseView { }
            public void SwitchWindowsSettingsToDownloadManager() { }
            public void SwitchWindowsDownloadManagerToSettings() { }
            public void SwitchWindowsSettingsToAuth() { }
            public void LaunchTour(int tourId) { }
            public void LaunchTour(TourBadge tour) { }
            public void ApplicationQuit() { }
        }

        private static TourPersistenceStatus Status(Dictionary<int, TourBadge> group, int tourId) =>
            group.TryGetValue(tourId, out var badge) ? badge.PersistenceStatus : null;

        [Fact]
        public void ToursAreGroupedIntoDownloadingUpdatableAndOfflineWithTheirSizes()
        {
            using var lobby = new Lobby();
            Assert.True(Lobby.RunUntil(() => lobby.Program.Badge(103).Id == 103));

            lobby.Program.Download.Execute(101, 1024);
            SetStatus(lobby, 102, new TourPersistenceStatus.Online(300, 1000));
            SetStatus(lobby, 103, new TourPersistenceStatus.Deprecated(500, 3 * 1024 * 1024, 1024));

            var state = lobby.DownloadManager.State;
            Assert.True(Lobby.RunUntil(() => state.Value != null && Status(state.Value.offlineTours, 101) is TourPersistenceStatus.Offline));
            Assert.Equal(new[] {102}, state.Value.downloadingNowTours.Keys);
            Assert.Equal(new[] {101, 103}, state.Value.offlineTours.Keys.OrderBy(id => id));
            Assert.Equal(new[] {103}, state.Value.GetTourDeprecated().Select(t => t.Id));
            Assert.True(state.Value.offlineTours[101].PersistenceStatus.DownloadedBytes > 0);
            Assert.Equal(1000, ((TourPersistenceStatus.Online) state.Value.downloadingNowTours[102].PersistenceStatus).MaxBytes);
            Assert.Equal("3MB", TourSize.SizeToString(((TourPersistenceStatus.Deprecated) state.Value.offlineTours[103].PersistenceStatus).TargetSizeAfterUpdate));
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

            Assert.IsType<TourPersistenceStatus.Online>(lobby.Program.Badge(104).PersistenceStatus);
            Lobby.RunUntil(() => false, 500);
            Assert.IsType<TourPersistenceStatus.Online>(lobby.Program.Badge(104).PersistenceStatus);
            Assert.False(state.Value.offlineTours.ContainsKey(104));

            lobby.DownloadManager.Dispatch(new DownloadManagerIntent.Resume(104, 1024));

            Assert.True(Lobby.RunUntil(() => Status(state.Value.offlineTours, 104) is TourPersistenceStatus.Offline));
            Assert.False(state.Value.downloadingNowTours.ContainsKey(104));
        }

        [Fact]
        public void DeleteAllEmptiesTheOfflineGroupBehindTheBlockOverlay()
        {
            using var lobby = new Lobby();
            Assert.True(Lobby.RunUntil(() => lobby.Program.Badge(102).Id == 102));
            lobby.Program.Download.Execute(101, 1024);
            lobby.Program.Download.Execute(102, 1024);
            var state = lobby.DownloadManager.State;
            Assert.True(Lobby.RunUntil(() => state.Value?.offlineTours.Count == 2 &&
                                             state.Value.offlineTours.Values.All(t => t.PersistenceStatus is TourPersistenceStatus.Offline)));
            var blocked = new List<bool>();
            using var record = lobby.Block.State.Subscribe(s => blocked.Add(s.Show));

            lobby.DownloadManager.Dispatch(new DownloadManagerIntent.DeleteAll(state.Value.offlineTours.Keys.ToArray()));

            Assert.True(Lobby.RunUntil(() => state.Value.offlineTours.Count == 0 && !lobby.Block.State.Value.Show));
            Assert.Contains(true, blocked);
            Assert.False(blocked.Last());
            Assert.IsType<TourPersistenceStatus.Online>(lobby.Program.Badge(101).PersistenceStatus);
            Assert.False(lobby.OpenDownloadManager.State.Value.ShowDownloadManagerButton);
        }

        [Fact]
        public void TheViewCountsEachGroupAndShowsAReusedRowAgain()
        {
            using var lobby = new Lobby();
            var container = new DiContainer();
            container.BindInstance(lobby.DownloadManager);
            container.Bind<ILobbyNavigator>().FromInstance(new Navigator());
            var view = new GameObject("DownloadManager", typeof(RectTransform)).AddComponent<DownloadManagerView>();
            container.Inject(view);
            view.Show();
            string Offline() => view.transform.Find("offlineSize").GetComponent<TextMeshProUGUI>().text;
            int Rows() => view.transform.Find("parentOffline").GetComponentsInChildren<DownloadManagerElementUI>().Length;
            Assert.True(Lobby.RunUntil(() => lobby.Program.Badge(102).Id == 102));

            lobby.Program.Download.Execute(101, 1024);
            lobby.Program.Download.Execute(102, 1024);
            Assert.True(Lobby.RunUntil(() => Offline() == "2 (0MB)" && lobby.Program.Badge(102).PersistenceStatus is TourPersistenceStatus.Offline));
            Assert.Equal(2, Rows());
            Assert.False(view.transform.Find("managerIsEmpty").gameObject.activeSelf);

            Await(lobby.Program.Delete.Execute(102));
            Assert.True(Lobby.RunUntil(() => Offline() == "1 (0MB)"));
            Assert.Equal(1, Rows());

            lobby.Program.Download.Execute(102, 1024);
            Assert.True(Lobby.RunUntil(() => Offline() == "2 (0MB)"));
            Assert.Equal(2, Rows());
            view.Hide();
        }

        private static void Await(Cysharp.Threading.Tasks.UniTask task)
        {
            var done = false;
            Run();
            Assert.True(Lobby.RunUntil(() => done));

            async void Run()
            {
                await task;
                done = true;
            }
        }
    }
}
