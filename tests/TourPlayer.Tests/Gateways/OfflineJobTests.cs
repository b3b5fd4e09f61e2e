using System.IO;
using System.Linq;
using Domain.Entities;
using Domain.UseCases.CachingCases;
using SharedGateways.Cache;
using SharedGateways.Migrator;
using UniRx;
using Xunit;

namespace TourPlayer.Tests.Gateways
{
    public class OfflineJobTests
    {
        /// <summary>
        /// Destinations are relative to AppPath.Cache, and an empty array means the database links
        /// no record to the tour.
        /// </summary>
        private static string[] FilesOf(Program program, int tourId) =>
            program.Database.GetLinkedRecords(tourId).Select(r => Path.Combine(AppPath.Cache, r.Destination)).ToArray();

        [Fact]
        public void ADownloadStoresTheFilesAndMetaAndTheTourPlaysWithTheServerDown()
        {
            using var program = new Program();
            // Badge gives default until the tour list is synced, so a matching Id shows that the
            // tour row exists.
            Assert.True(Program.RunUntil(() => program.Badge(101).Id == 101));

            program.Resolve<DownloadTour>().Execute(101, 1024);

            Assert.True(Program.RunUntil(() => program.Badge(101).PersistenceStatus is TourPersistenceStatus.Offline));
            var files = FilesOf(program, 101);
            // The sample tour 101 is expected to link exactly four files.
            Assert.Equal(4, files.Length);
            Assert.All(files, file => Assert.True(File.Exists(file)));
            // The status's byte count must equal the summed sizes of those files on disk.
            Assert.Equal(files.Sum(f => new FileInfo(f).Length), program.Badge(101).PersistenceStatus.DownloadedBytes);
            Assert.NotNull(Program.Await(new TourMetaCache(program.Database).Get(101)));

            // With the server stopped, the launch below can only succeed from the stored files and
            // meta.
            program.Server.Stop();
            TourLaunchStatus status = null;
            // Subscribing before the launch ensures no status change is missed.
            program.Resolve<global::Domain.UseCases.CoreCases.GetLaunchedTour>().Observe().Subscribe(s => status = s);
            program.Resolve<global::Domain.UseCases.CoreCases.LaunchTour>().Execute(101, 1024);
            Assert.True(Program.RunUntil(() => status is TourLaunchStatus.Playing));
            Assert.Equal("Entrance", ((TourLaunchStatus.Playing) status).TourObject.CurrentTourPoint.Title);
            program.Resolve<global::Domain.UseCases.CoreCases.StopLaunchedTour>().Execute();
        }

        [Fact]
        public void ACancelledAndDeletedDownloadKeepsNoFileOfTheTour()
        {
            using var program = new Program();
            // Slowing every file lets the cancel land while the download is only partly done, once
            // at least one byte is counted.
            program.Server.FileDelayMilliseconds = 300;
            Assert.True(Program.RunUntil(() => program.Badge(501).Id == 501));
            program.Resolve<DownloadTour>().Execute(501, 1024);
            Assert.True(Program.RunUntil(() => program.Badge(501).PersistenceStatus.DownloadedBytes > 0));

            program.Resolve<CancelTourDownloading>().Execute(501);
            Program.Await(program.Resolve<DeleteTour>().Execute(501));
            // The condition never holds, so this only pumps the loop for one second, giving any
            // late file write the chance to appear before the check.
            Program.RunUntil(() => false, 1000);

            Assert.Empty(FilesOf(program, 501));
        }

        [Fact]
        public void DeleteRemovesTheToursFilesButKeepsTheOnesAnotherTourUses()
        {
            using var program = new Program();
            Assert.True(Program.RunUntil(() => program.Badge(102).Id == 102));
            // Tours 101 and 102 share exactly one file, which Single below requires.
            program.Resolve<DownloadTour>().Execute(101, 1024);
            program.Resolve<DownloadTour>().Execute(102, 1024);
            Assert.True(Program.RunUntil(() => program.Badge(102).PersistenceStatus is TourPersistenceStatus.Offline));
            var files = FilesOf(program, 101);
            var shared = files.Intersect(FilesOf(program, 102)).Single();

            Program.Await(program.Resolve<DeleteTour>().Execute(101));

            // Once the tour is deleted, it is back to Online and its meta is gone.
            Assert.IsType<TourPersistenceStatus.Online>(program.Badge(101).PersistenceStatus);
            Assert.All(files.Except(new[] {shared}), file => Assert.False(File.Exists(file)));
            Assert.True(File.Exists(shared));
            Assert.Null(Program.Await(new TourMetaCache(program.Database).Get(101)));
        }

        [Fact]
        public void DownloadsResumeAfterARestartInTheirStoredOrder()
        {
            // A fixed cache folder lets the second Program open the same database.
            var cache = Path.Combine(TestEnvironment.Root, "cache-restart");
            using (var program = new Program(cache))
            {
                Assert.True(Program.RunUntil(() => program.Badge(103).Id == 103 && program.Badge(104).Id == 104));
                foreach (var id in new[] {103, 104})
                    program.Database.InsertOrReplace(program.Badge(id).CopyWithChangedStatus(new TourPersistenceStatus.Downloading(10, 100, 1024)));
            }

            // keepSettings leaves the stored prefs and config in place, so this acts as a restart
            // over the same cache.
            using var restarted = new Program(cache, keepSettings: true);

            Assert.True(Program.RunUntil(() => restarted.Badge(103).PersistenceStatus is TourPersistenceStatus.Offline));
            // While 103 finishes, 104 is still waiting as Downloading, showing that resumed
            // downloads run one after another in stored order.
            Assert.IsType<TourPersistenceStatus.Downloading>(restarted.Badge(104).PersistenceStatus);
            Assert.True(Program.RunUntil(() => restarted.Badge(104).PersistenceStatus is TourPersistenceStatus.Offline));
        }

        [Fact]
        public void OldCacheFoldersAreMigrated()
        {
            // One folder has no VERSION file and holds a stale file, while the other is prepared
            // by Migration320 and stamped 3.2.0.
            var unversioned = Path.Combine(TestEnvironment.Root, "cache-unversioned");
            Directory.CreateDirectory(unversioned);
            File.WriteAllText(Path.Combine(unversioned, "stale.bin"), "old");
            var at320 = Path.Combine(TestEnvironment.Root, "cache-320");
            Directory.CreateDirectory(at320);
            new Migration320().Execute(at320);
            File.WriteAllText(Path.Combine(at320, "VERSION.txt"), "3.2.0");

            // Opening a Program on the folder runs its migration, and the empty block only
            // disposes it again.
            using (new Program(unversioned))
            {
            }
            using var program = new Program(at320);
            // Putting and reading back meta shows that the migrated database works.
            new TourMetaCache(program.Database).Put(5, "{}");

            // The unversioned folder is wiped, and both folders end up stamped 3.2.1.
            Assert.False(File.Exists(Path.Combine(unversioned, "stale.bin")));
            Assert.Equal("3.2.1", File.ReadAllText(Path.Combine(unversioned, "VERSION.txt")));
            Assert.Equal("3.2.1", File.ReadAllText(Path.Combine(at320, "VERSION.txt")));
            Assert.Equal("{}", Program.Await(new TourMetaCache(program.Database).Get(5)));
        }
    }
}
