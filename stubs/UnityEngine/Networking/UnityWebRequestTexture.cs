// Stand-in for the engine's texture download: a UnityWebRequest whose handler makes a Texture2D.
namespace UnityEngine.Networking
{
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) =>
            new UnityWebRequest(new System.Uri(uri, System.UriKind.RelativeOrAbsolute)) {downloadHandler = new DownloadHandlerTexture()};

        public static UnityWebRequest GetTexture(System.Uri uri) =>
            new UnityWebRequest(uri) {downloadHandler = new DownloadHandlerTexture()};
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        protected internal override void Receive(byte[] bytes)
        {
            base.Receive(bytes);
            var loaded = new Texture2D(2, 2);
            texture = loaded.LoadImage(bytes) ? loaded : null;
        }

        /// <summary>
        /// Gives null for another handler type; Unity throws there.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest request) =>
            (request.downloadHandler as DownloadHandlerTexture)?.texture;
    }
}
