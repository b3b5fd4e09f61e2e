using System.Collections.Concurrent;
using System.Linq;
using TourPlayer.Tests.Gateways;
using Xunit;

namespace TourPlayer.Tests.App
{
    public class PerformanceSceneTests
    {
        [Fact]
        public void ThePerformanceSceneLoadsItsEighteenImagesTwiceFromTheConfiguredHost()
        {
            using var program = new Program();
            var requests = new ConcurrentQueue<string>();
            // The log callback may run off the test thread, so requests go into a concurrent
            // queue.
            program.Server.Log = requests.Enqueue;
            Host.Scene.BuildPerformance();
            // Eighteen images loaded twice gives 36 successful GETs under the 1536 footage path.
            Assert.True(Program.RunUntil(() => requests.Count(r => r.StartsWith("GET /footages/files/1536/") && r.EndsWith(" 200")) == 36));
        }
    }
}
