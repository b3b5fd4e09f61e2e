/*
 * Parses a branding JSON holding a four-number LobbyCubemapQuaternion and expects the same value
 * ToUnitySpaceConverter.Quaternion gives for those four components.
 */
using App.Gateways;
using Core.Utils;
using Newtonsoft.Json;
using Xunit;

namespace TourPlayer.Tests.App
{
    public class BrandingTests
    {
        [Fact]
        public void BrandingPropertiesGiveTheLobbyCubemapsTurn()
        {
            var properties = JsonConvert.DeserializeObject<BrandingProperties>("{\"LobbyCubemapQuaternion\":[0,0,0.7071,0.7071]}");

            Assert.Equal(ToUnitySpaceConverter.Quaternion(0f, 0f, 0.7071f, 0.7071f), properties.LobbyCubemapQuaternion);
        }
    }
}
