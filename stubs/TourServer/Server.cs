// Stand-in for the tour server: HTTP on 127.0.0.1 serving the REST endpoints the client calls and
// the static tour files, previews and footages, from data/server.json and the files under data/.
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace TourServer
{
    public sealed class Server : IDisposable
    {
        private const int TokenMissing = 100;
        private const int TokenInvalid = 101;
        private const int TokenExpired = 102;
        private const int UserBanned = 104;

        private readonly HttpListener listener;
        private readonly string dataFile;
        private volatile ServerData data;

        public Uri BaseUri { get; }
        public Uri ApiUri => new Uri(BaseUri, "api/");
        public string DataDir { get; }
        public Action<string> Log { get; set; } = Console.WriteLine;

        /// <summary>The price requests received, oldest first.</summary>
        public ConcurrentQueue<ShadowInvoiceData> Invoices { get; } = new ConcurrentQueue<ShadowInvoiceData>();

        /// <summary>Each tour file is answered this much later, like a slow line (0: at once).</summary>
        public int FileDelayMilliseconds { get; set; }

        private Server(HttpListener listener, string dataDir, ServerData data, int port)
        {
            this.listener = listener;
            this.data = data;
            DataDir = dataDir;
            dataFile = Path.Combine(dataDir, "server.json");
            BaseUri = new Uri($"http://127.0.0.1:{port}/");
            _ = Loop();
        }

        /// <summary>
        /// Serves dataDir on 127.0.0.1; port 0 picks a free port.
        /// </summary>
        public static Server Start(string dataDir, int port = 0)
        {
            var dir = Path.GetFullPath(dataDir);
            var data = ServerData.Load(Path.Combine(dir, "server.json"));
            for (var attempt = 0; ; attempt++)
            {
                var p = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add($"http://127.0.0.1:{p}/");
                try
                {
                    listener.Start();
                    return new Server(listener, dir, data, p);
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                    listener.Close();
                }
            }
        }

        /// <summary>
        /// Re-reads server.json (after a test edited it); issued tokens stay valid. Tour files and
        /// meta files are read from disk on every request anyway.
        /// </summary>
        public void Reload() => data = ServerData.Load(dataFile);

        public void Stop() => listener.Close();

        public void Dispose() => Stop();

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                catch (Exception)
                {
                    continue;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                reply = Route(context.Request, data);
            }
            catch (Exception e)
            {
                reply = Error(500, 500, e.Message);
            }
            try
            {
                var response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body);
                response.Close();
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
            Log?.Invoke($"{context.Request.HttpMethod} {context.Request.RawUrl} {reply.Status}");
        }

        private Reply Route(HttpListenerRequest request, ServerData data)
        {
            var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            var query = request.QueryString;
            var method = request.HttpMethod;
            if (method == "POST" && path == "/api/v3/users/login")
                return Login(request, data);
            if (method == "POST" && path == "/api/v3/shadows/invoice")
                return Invoice(request);
            if (method != "GET")
                return NotFound();
            if (!path.StartsWith("/api/", StringComparison.Ordinal))
                return StaticFile(path);

            var parts = path.Substring("/api/".Length).Split('/');
            switch (parts)
            {
                case ["portfolio.getEstates"]:
                    return Json(200, data.Portfolio.Select(EstateJson));
                case ["portfolio.getTours"]:
                    return PortfolioTours(query, data);
                case ["v3", "my", "folders"]:
                    return Folders(query, data);
                case ["v3", "my", "tours"]:
                    return MyTours(query, data);
                case ["v3", "tours", var id] when int.TryParse(id, out var tourId):
                    return Meta(tourId, query, data);
                case ["v3", "tours", var id, "assets"] when int.TryParse(id, out var tourId):
                    return Assets(tourId, query, data);
                case ["v3", "misc", "software", var client, "version"]:
                    return Version(client, data);
                default:
                    return NotFound();
            }
        }

        private Reply Login(HttpListenerRequest request, ServerData data)
        {
            string login, password;
            try
            {
                using var reader = new StreamReader(request.InputStream, request.ContentEncoding);
                using var body = JsonDocument.Parse(reader.ReadToEnd());
                login = body.RootElement.GetProperty("login").GetString();
                password = body.RootElement.GetProperty("password").GetString();
            }
            catch (Exception)
            {
                return Json(400, new { errors = new[] { "Expected a JSON body {login, password}" } });
            }

            var user = data.Users.FirstOrDefault(u =>
                string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase) && u.Password == password);
            if (user == null)
                return Json(401, new { errors = new[] { "Wrong login or password" } });
            if (user.Banned)
                return Json(403, new { errors = new[] { "User is banned" } });

            var now = DateTime.UtcNow;
            var expires = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond)).AddSeconds(data.TokenLifetimeSeconds);
            var token = Sign(data, $"{user.Id}.{new DateTimeOffset(expires).ToUnixTimeSeconds()}");
            return Json(200, new
            {
                result = new
                {
                    token,
                    expires = expires.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture),
                    user = new { id = user.Id, email = user.Email, name = user.Name, timezone = user.Timezone }
                }
            });
        }

        /// <summary>
        /// A price request for finishing variants: kept in Invoices and logged as "invoice EMAIL {choices}".
        /// </summary>
        private Reply Invoice(HttpListenerRequest request)
        {
            ShadowInvoiceData invoice;
            try
            {
                using var reader = new StreamReader(request.InputStream, request.ContentEncoding);
                invoice = JsonSerializer.Deserialize<ShadowInvoiceData>(reader.ReadToEnd());
            }
            catch (Exception)
            {
                return Json(400, new { errors = new[] { "Expected a JSON body {email, choices}" } });
            }
            if (string.IsNullOrWhiteSpace(invoice?.Email) || invoice.Choices == null || invoice.Choices.Count == 0)
                return Error(400, 400, "email and choices are required");
            Invoices.Enqueue(invoice);
            Log?.Invoke($"invoice {invoice.Email} {JsonSerializer.Serialize(invoice.Choices)}");
            return Json(200, new { result = true });
        }

        /// <summary>
        /// Auth errors come back with status 200: the client reads the error codes only from a
        /// successful body (100-103 bad credentials, 104 banned).
        /// </summary>
        private Reply Folders(NameValueCollection query, ServerData data)
        {
            if (!TryAuthenticate(query["auth_token"], data, out var user, out var code, out var message))
                return Error(200, code, message);
            return Json(200, new { result = data.Folders.Where(f => f.Owner == user.Id).Select(EstateJson) });
        }

        /// <summary>
        /// Without folder_id: all the user's tours, i.e. no folder filter (the client asks so for
        /// estate 0 and only uses that list to mark tours as available to the user).
        /// </summary>
        private Reply MyTours(NameValueCollection query, ServerData data)
        {
            if (!TryAuthenticate(query["auth_token"], data, out var user, out var code, out var message))
                return AuthError(code, message);
            var userId = query["user_id"];
            if (userId != null && userId != user.Id.ToString(CultureInfo.InvariantCulture))
                return Error(403, 403, "Access denied");

            var folderId = query["folder_id"];
            if (folderId == null)
                return Json(200, new { result = data.Tours.Where(t => t.Owner == user.Id).Select(TourJson) });
            var folder = data.Folders.FirstOrDefault(f => f.Id.ToString(CultureInfo.InvariantCulture) == folderId);
            if (folder == null || folder.Owner != user.Id)
                return Error(404, 404, "Folder not found");
            return Json(200, new { result = folder.Tours.Select(data.Tour).Select(TourJson) });
        }

        private Reply PortfolioTours(NameValueCollection query, ServerData data)
        {
            if (!int.TryParse(query["estate_id"], out var estateId))
                return Error(400, 400, "estate_id is required");
            var estate = data.Portfolio.FirstOrDefault(e => e.Id == estateId);
            if (estate == null)
                return Error(404, 404, "Estate not found");
            return Json(200, estate.Tours.Select(data.Tour).Select(TourJson));
        }

        /// <summary>
        /// The stored meta file, byte for byte.
        /// </summary>
        private Reply Meta(int tourId, NameValueCollection query, ServerData data)
        {
            if (!TryGetTour(tourId, query, data, out var _, out var denied))
                return denied;
            var file = Path.Combine(DataDir, "meta", tourId.ToString(CultureInfo.InvariantCulture) + ".json");
            if (!File.Exists(file))
                return Error(404, 404, "Tour meta not found");
            return new Reply(200, File.ReadAllBytes(file), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Every file under data/tours/{id}/ and data/tours/common/ (shared by all tours), with its
        /// real size and its absolute URL on this server.
        /// </summary>
        private Reply Assets(int tourId, NameValueCollection query, ServerData data)
        {
            if (!TryGetTour(tourId, query, data, out var tour, out var denied))
                return denied;
            if (!int.TryParse(query["viewport_width"], out var width) || width <= 0)
                return Error(400, 400, "viewport_width is required");

            var id = tourId.ToString(CultureInfo.InvariantCulture);
            var files = new[] {id, "common"}
                .SelectMany(folder =>
                {
                    var dir = Path.Combine(DataDir, "tours", folder);
                    return (Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories) : Array.Empty<string>())
                        .Select(f => (dir, folder, path: Path.GetRelativePath(dir, f).Replace(Path.DirectorySeparatorChar, '/')))
                        .OrderBy(f => f.path, StringComparer.Ordinal);
                })
                .Select((f, i) => new
                {
                    id = tourId * 1000 + i + 1,
                    url = new Uri(BaseUri, $"tours/{f.folder}/" + string.Join("/", f.path.Split('/').Select(Uri.EscapeDataString))).AbsoluteUri,
                    size = (int) new FileInfo(Path.Combine(f.dir, f.path)).Length
                })
                .ToArray();
            return Json(200, new
            {
                result = new { resolution = tour.Resolution, files, total_size = files.Sum(f => (long)f.size) }
            });
        }

        private Reply Version(string client, ServerData data)
        {
            if (!data.Software.TryGetValue(client, out var v))
                return Error(404, 404, "Unknown client");
            return Json(200, new
            {
                result = new
                {
                    current_version = v.CurrentVersion,
                    download_url = v.DownloadUrl,
                    message = v.Message,
                    critical = v.Critical
                }
            });
        }

        /// <summary>
        /// Tour files, previews and the performance scene's footages by path; nothing else under the
        /// data folder is served.
        /// </summary>
        private Reply StaticFile(string path)
        {
            var parts = path.TrimStart('/').Split('/', 2);
            if (parts.Length != 2 || parts[0] is not ("tours" or "previews" or "footages"))
                return NotFound();
            var area = Path.Combine(DataDir, parts[0]) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(Path.Combine(area, parts[1]));
            if (!full.StartsWith(area, StringComparison.Ordinal) || !File.Exists(full))
                return NotFound();
            if (parts[0] == "tours")
                Thread.Sleep(FileDelayMilliseconds);
            var type = Path.GetExtension(full).ToLowerInvariant() switch
            {
                ".png" => "image/png",
                ".jpg" or ".jpeg" => "image/jpeg",
                ".json" => "application/json",
                _ => "application/octet-stream"
            };
            return new Reply(200, File.ReadAllBytes(full), type);
        }

        /// <summary>
        /// Public tours are open to anyone; a user's tour needs a valid token of its owner.
        /// </summary>
        private bool TryGetTour(int tourId, NameValueCollection query, ServerData data, out TourData tour, out Reply denied)
        {
            denied = default;
            tour = data.Tour(tourId);
            if (tour == null)
            {
                denied = Error(404, 404, "Tour not found");
                return false;
            }
            if (tour.Owner == null)
                return true;
            if (!TryAuthenticate(query["auth_token"], data, out var user, out var code, out var message))
            {
                denied = AuthError(code, message);
                return false;
            }
            if (user.Id != tour.Owner)
            {
                denied = Error(403, 403, "Access denied");
                return false;
            }
            return true;
        }

        private bool TryAuthenticate(string token, ServerData data, out UserData user, out int code, out string message)
        {
            user = null;
            (code, message) = (0, null);
            if (string.IsNullOrEmpty(token))
                (code, message) = (TokenMissing, "Token is required");
            else if (!TryReadToken(data, token, out var userId, out var expires) || (user = data.User(userId)) == null)
                (code, message) = (TokenInvalid, "Token is invalid");
            else if (expires <= DateTime.UtcNow)
                (code, message) = (TokenExpired, "Token is invalid: expired");
            else if (user.Banned)
                (code, message) = (UserBanned, "User is banned");
            return code == 0;
        }

        /// <summary>A token is "user.expiry.signature", signed with the data file's secret, so it stays valid across restarts.</summary>
        private static string Sign(ServerData data, string payload) =>
            payload + "." + Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(data.TokenSecret), Encoding.UTF8.GetBytes(payload))).ToLowerInvariant();

        private static bool TryReadToken(ServerData data, string token, out int userId, out DateTime expires)
        {
            var parts = token.Split('.');
            userId = 0;
            expires = default;
            if (parts.Length != 3 || Sign(data, parts[0] + "." + parts[1]) != token
                || !int.TryParse(parts[0], out userId) || !long.TryParse(parts[1], out var seconds))
                return false;
            expires = DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
            return true;
        }

        private static Reply AuthError(int code, string message) => Error(code == UserBanned ? 403 : 401, code, message);

        private static object EstateJson(EstateData e) =>
            new { id = e.Id, title = e.Title, tourCount = e.Tours.Length, preview = e.Preview, created = e.Created };

        private static object TourJson(TourData t) =>
            new { id = t.Id, title = t.Title, preview = t.Preview, updated = t.Updated };

        private static Reply NotFound() => Error(404, 404, "Not found");

        private static Reply Error(int status, int code, string message) =>
            Json(status, new { errors = new[] { new { code, message } } });

        private static Reply Json(int status, object body) =>
            new Reply(status, JsonSerializer.SerializeToUtf8Bytes(body), "application/json; charset=utf-8");

        private readonly record struct Reply(int Status, byte[] Body, string ContentType);

    }
}
