using Core.Utils.TourMetaDataDeserializing;

namespace Domain.Entities
{
    /// <summary>
    /// The newest app version the server offers.
    /// </summary>
    public class UpdateInfo
    {
        public StringI18n? Message;
        public SemVersion Version;
        public string DownloadLink;
        public bool IsCritical;
    }
}
