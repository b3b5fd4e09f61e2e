using Domain.Entities;
using Xunit;

namespace TourPlayer.Tests.Domain
{
    public class TourPersistenceStatusTests
    {
        [Fact]
        public void OrderRevertsToWhereItCameFrom()
        {
            var online = new TourPersistenceStatus.Online(10, 100);
            var fromCrash = new TourPersistenceStatus.Order(new TourPersistenceStatus.Crash("no disk", 300));
            var fromDeprecated = new TourPersistenceStatus.Order(new TourPersistenceStatus.Deprecated(50, 400, 2048), 4096);

            Assert.Same(online, new TourPersistenceStatus.Order(online, 2048).GetRevertedStatus());
            Assert.Equal(new TourPersistenceStatus.Online(0, 300), fromCrash.GetRevertedStatus());
            Assert.Equal(400, fromDeprecated.TourSizeInBytes);
            Assert.Equal(0, fromDeprecated.DownloadedBytes);
            Assert.IsType<TourPersistenceStatus.Deprecated>(fromDeprecated.GetRevertedStatus());
        }

        [Fact]
        public void EqualityComparesKindAndBytes()
        {
            Assert.Equal(new TourPersistenceStatus.Offline(500, 2048), new TourPersistenceStatus.Offline(500, 4096));
            Assert.NotEqual(new TourPersistenceStatus.Offline(500, 2048), new TourPersistenceStatus.Offline(600, 2048));
            Assert.NotEqual<TourPersistenceStatus>(new TourPersistenceStatus.Downloading(0, 10, 1), new TourPersistenceStatus.Online(0, 10));
            Assert.NotEqual(new TourPersistenceStatus.Downloading(5, 10, 1), new TourPersistenceStatus.Downloading(5, 11, 1));
            Assert.Equal(11, new TourPersistenceStatus.Downloading(11, 10, 1).MaxBytes);
        }
    }
}
