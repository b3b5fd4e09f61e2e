// Stand-in for UnityEngine.Networking.UnityWebRequest: a real GET through HttpClient.
// isHttpError / isNetworkError are set from the real outcome; completion is raised on the engine loop.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        // Keeps no idle connection: a stopped server stand-in's listener would answer one with an empty 200.
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler {PooledConnectionLifetime = TimeSpan.Zero});

        public Uri uri { get; set; }

        public string url
        {
            get => uri?.OriginalString;
            set => uri = new Uri(value, UriKind.RelativeOrAbsolute);
        }
        public string method { get; set; } = "GET";
        /// <summary>
        /// Every request gets a buffer handler here, including one made with the constructor. In
        /// Unity, only Get adds a handler; the constructor leaves downloadHandler null.
        /// </summary>
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isDone { get; private set; }

        public UnityWebRequest(Uri uri)
        {
            this.uri = uri;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(new Uri(uri, UriKind.RelativeOrAbsolute));

        public static UnityWebRequest Get(Uri uri) => new UnityWebRequest(uri);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation(this);
            Send().ContinueWith(_ => EngineLoop.Post(() =>
            {
                isDone = true;
                operation.Finish();
            }));
            return operation;
        }

        private async Task Send()
        {
            try
            {
                var target = uri.IsAbsoluteUri ? uri : new Uri(System.IO.Path.GetFullPath(uri.OriginalString));
                byte[] data;
                if (target.IsFile)
                {
                    data = await System.IO.File.ReadAllBytesAsync(target.LocalPath);
                    responseCode = 200;
                }
                else
                {
                    using var response = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), target));
                    responseCode = (long) response.StatusCode;
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (responseCode >= 400)
                    {
                        isHttpError = true;
                        error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
                    }
                }
                downloadHandler.Receive(data);
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.InnerException?.Message ?? e.Message;
            }
        }

        /// <summary>
        /// This releases nothing. In Unity, Dispose frees the request's native resources and, by
        /// default, its handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }

        public UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        internal void Finish() => Complete();
    }

    public abstract class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);

        protected internal virtual void Receive(byte[] bytes) => data = bytes;
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
