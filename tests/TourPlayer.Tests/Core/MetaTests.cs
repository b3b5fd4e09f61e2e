using System;
using System.IO;
using System.Linq;
using Core.TourModules.ActionModule;
using Core.TourModules.OverlayModule;
using Core.Utils.TourMetaDataDeserializing;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.Core
{
    public class MetaTests
    {
        private static readonly Uri AppDomain = new Uri("https://tours.test/");

        /// <summary>
        /// Reads 501.json with language de, a floor title function returning "Floor n", and
        /// AppDomain as the base for image addresses. Under de the hall reads as Flur, and floor
        /// 2's expected title "Floor 2" is this function's output.
        /// </summary>
        internal static TourMetaData Sample() => TourMetaDataDeserializer.Execute(
            File.ReadAllText(Path.Combine(TestEnvironment.RepoRoot, "stubs", "TourServer", "data", "meta", "501.json")),
            "de", floor => "Floor " + floor, AppDomain);

        [Fact]
        public void TheSampleTourReadsWithItsPointsFloorsOverlaysActionsAndShadows()
        {
            var meta = Sample();

            Assert.Equal(new[] {1024}, meta.Resolutions);
            Assert.Equal(1, meta.StartTourPointId);
            Assert.Equal(new[] {"Ground floor", "Floor 2"}, meta.Floor.Values.Select(f => f.Title));
            Assert.Equal(new Uri("https://tours.test/tours/501/plan_2_small.png"), meta.Floor[2].SmallImage);
            var hall = meta.Points[1];
            Assert.Equal("Flur", hall.Title);
            Assert.Equal(new Vector3(0f, 1.5f, 0f), hall.Position);
            // Shadow face addresses are indexed by variant, then resolution, then face number:
            // here oak, 1024, face 5.
            Assert.Equal(new Uri("https://tours.test/tours/501/1024/p1_oak_f5.png"), hall.Shadows["oak"][1024][5]);
            Assert.IsType<Overlay.OverlayTextWidget>(hall.Overlays["label"].widget);
            Assert.Equal(3, Assert.IsType<ActionGoto>(hall.Actions["upstairs"]).skybox);
            // Points 3 and 4 both lie on floor 2.
            Assert.Equal(new[] {2, 2}, new[] {3, 4}.Select(id => meta.Points[id].FloorId));
            Assert.Equal(new[] {"default", "oak"}, meta.Shadows.shadows.Keys.OrderBy(k => k));
        }

        /// <summary>
        /// Non-JSON text, metadata with an empty skybox set, and a skybox whose pos has two values
        /// and no faces must each throw some exception.
        /// </summary>
        [Theory]
        [InlineData("not json")]
        [InlineData("{\"meta_full\": {\"skyboxes\": {}}}")]
        [InlineData("{\"meta_full\": {\"skyboxes\": {\"1\": {\"pos\": [0, 0], \"faces\": {}}}}}")]
        public void BadMetaThrows(string raw)
        {
            Assert.ThrowsAny<Exception>(() => TourMetaDataDeserializer.Execute(raw, "en", floor => "", AppDomain));
        }
    }
}
