using System.Collections.Generic;

namespace Core.Utils.TourMetaDataDeserializing
{
    /// <summary>
    /// The tour's shadows by id (the default one included), its multimenus and their price format.
    /// </summary>
    public class ShadowInfo
    {
        public Dictionary<string, JsonTourMetaData.Shadow> shadows;
        public JsonTourMetaData.ShadowMultimenu[] shadowsMultimenu;
        public JsonTourMetaData.ShadowMultimenuPrice shadowsMultimenuPrice;
    }
}
