using Core.Utils;
using Newtonsoft.Json;
using UnityEngine;

namespace App.Gateways
{
    /// <summary>
    /// Branding/BrandingProperties.json: the turn of the lobby's background cubemap, written as the
    /// tour data writes rotations, [x, y, z, w] with Z up.
    /// </summary>
    public class BrandingProperties
    {
        [JsonProperty("LobbyCubemapQuaternion")]
        private float[] lobbyCubemapQuaternion;

        [JsonIgnore]
        public Quaternion LobbyCubemapQuaternion => ToUnitySpaceConverter.Quaternion(
            lobbyCubemapQuaternion[0],
            lobbyCubemapQuaternion[1],
            lobbyCubemapQuaternion[2],
            lobbyCubemapQuaternion[3]);
    }
}
