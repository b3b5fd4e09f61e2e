/*
 * Tests pure state reducers and the id extractor with no program running. Folder state shows tours
 * only once every listed id has a badge. Loading drops the lists but keeps the badges. Download
 * manager state sorts badges by persistence status, and an id past the int range is a parse error.
 */
using System;
using System.Linq;
using Domain.Entities;
using Domain.UseCases.TourCases;
using UiKit.DownloadManager;
using UiKit.Folder;
using UiKit.LaunchById;
using Xunit;

namespace TourPlayer.Tests.UiKit
{
    public class StateTests
    {
        /// <summary>
        /// Makes a badge with a fixed title pattern, preview and date, so only the id and status
        /// differ between badges.
        /// </summary>
        private static TourBadge Badge(int id, TourPersistenceStatus status) =>
            new TourBadge(id, "Tour " + id, "/previews/blank.png", status, new DateTime(2024, 3, 4));

        [Fact]
        public void FolderToursFillInOnceEveryIdHasABadge()
        {
            Localization.Init();
            // Ids 1 and 2 are listed with no badges yet, so Tours is null and the no-tours text is
            // shown.
            var state = FolderState.ChangeTours(FolderState.CreateEmptyState(), new[] {1, 2});
            Assert.Null(state.Tours);
            Assert.Equal(Localization.Localized(R.NO_TOURS_FOR_DISPLAY), state.ProblemTour);

            state = FolderState.TourStatusChanged(state, Badge(1, new TourPersistenceStatus.Online()));
            Assert.Equal(Localization.Localized(R.NO_TOURS_FOR_DISPLAY), state.ProblemTour);
            Assert.Null(state.Tours);
            // Once id 2 also has a badge, the list fills in the listed order and the problem text
            // clears.
            state = FolderState.TourStatusChanged(state, Badge(2, new TourPersistenceStatus.Offline(10, 1024)));
            Assert.Null(state.ProblemTour);
            Assert.Equal(new[] {1, 2}, state.Tours.Select(t => t.Id));

            // Making tour 2 unavailable drops the whole list back to the no-tours text. Passing
            // null ids gives the generic error text instead.
            var unavailable = FolderState.TourUnavailable(state, new TourIsUnavailableForUser(2));
            Assert.Equal(Localization.Localized(R.NO_TOURS_FOR_DISPLAY), unavailable.ProblemTour);
            Assert.Null(unavailable.Tours);
            Assert.Equal(Localization.Localized(R.SOMETHING_GOES_WRONG_FOR_DISPLAY_TOURS), FolderState.ChangeTours(state, null).ProblemTour);
        }

        [Fact]
        public void FolderLoadingDropsTheListsButKeepsTheBadges()
        {
            var state = FolderState.TourStatusChanged(FolderState.CreateEmptyState(), Badge(1, new TourPersistenceStatus.Online()));
            // Sets a problem and a toast so the test can see which of them loading clears.
            state = FolderState.EstatesProblem(state, null, "problem", "toast", false);

            var loading = FolderState.CreateLoadingState(state, null, "Estate");
            Assert.True(loading.IsLoading);
            Assert.Null(loading.Estates);
            Assert.Null(loading.ProblemEstate);
            Assert.Equal("Estate", loading.BackTitle);

            // Badge 1 survived the loading state, so ChangeTours can show its title at once. The
            // toast is gone.
            var shown = FolderState.ChangeTours(loading, new[] {1});
            Assert.False(shown.IsLoading);
            Assert.Equal("Tour 1", shown.Tours.Single().Title);
            Assert.Null(shown.Toast);
        }

        [Fact]
        public void DownloadManagerSortsToursByStatus()
        {
            DownloadManagerState state = null;
            // The reducer starts from null. Downloading tours and Online ones with partial
            // progress (5 of 100) both count as downloading now, a plain Online tour lands in
            // neither list, and Deprecated lands in offline.
            state = DownloadManagerState.ReductorTours(state, Badge(1, new TourPersistenceStatus.Downloading(10, 100, 1024)));
            state = DownloadManagerState.ReductorTours(state, Badge(2, new TourPersistenceStatus.Online(5, 100)));
            state = DownloadManagerState.ReductorTours(state, Badge(3, new TourPersistenceStatus.Online()));
            state = DownloadManagerState.ReductorTours(state, Badge(4, new TourPersistenceStatus.Deprecated(50, 80, 1024)));
            Assert.Equal(new[] {1, 2}, state.downloadingNowTours.Keys.OrderBy(id => id));
            Assert.Equal(new[] {4}, state.offlineTours.Keys);

            // Finishing moves tour 1 to offline, a Crash drops tour 2 from downloading, and
            // marking tour 4 unavailable removes it, so nothing stays deprecated.
            state = DownloadManagerState.ReductorTours(state, Badge(1, new TourPersistenceStatus.Offline(100, 1024)));
            state = DownloadManagerState.ReductorTours(state, Badge(2, new TourPersistenceStatus.Crash("disk full", 100)));
            state = DownloadManagerState.ReductorUnavailableTours(state, new TourIsUnavailableForUser(4));
            Assert.Empty(state.downloadingNowTours);
            Assert.Equal(new[] {1}, state.offlineTours.Keys);
            Assert.Empty(state.GetTourDeprecated());
        }

        [Fact]
        public void ATourIdTooLargeForANumberIsAnError()
        {
            // 99999999999 is above int.MaxValue, 2147483647, so the digits are found but fail to
            // parse.
            Assert.True(new TourIdRegexExtractor().Execute("99999999999").TryGetLeft(out var error));
            Assert.IsType<TourIdRegexExtractorProblem.ParseProblem>(error);
        }
    }
}
