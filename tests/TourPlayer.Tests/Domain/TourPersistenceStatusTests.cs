/*
 * Checks GetRevertedStatus of an Order status, which gives back the status the order was placed
 * from.
 */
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

            // From Online, the very same instance comes back.
            Assert.Same(online, new TourPersistenceStatus.Order(online, 2048).GetRevertedStatus());
            // From a Crash, the result is Online with zero downloaded bytes and the crash's 300 as
            // its size.
            Assert.Equal(new TourPersistenceStatus.Online(0, 300), fromCrash.GetRevertedStatus());
            // An order made from Deprecated takes 400 as its size, not 2048 or the order's 4096,
            // and starts at zero downloaded bytes.
            Assert.Equal(400, fromDeprecated.TourSizeInBytes);
            Assert.Equal(0, fromDeprecated.DownloadedBytes);
            Assert.IsType<TourPersistenceStatus.Deprecated>(fromDeprecated.GetRevertedStatus());
        }
    }
}
