namespace App.Gateways.Server.Entities {
    /// <summary>
    /// One file of a tour's content.
    /// </summary>
    public class ContentItem {
        public int Id;
        public string Url;
        public long Size;
    }
}
