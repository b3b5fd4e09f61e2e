// Stand-in for the tour server: the contents of data/server.json (users, estates, tours, app versions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace TourServer
{
    internal sealed class ServerData
    {
        public long TokenLifetimeSeconds { get; set; } = 30L * 24 * 3600;
        public string TokenSecret { get; set; }
        public List<UserData> Users { get; set; } = new();
        public List<EstateData> Portfolio { get; set; } = new();
        public List<EstateData> Folders { get; set; } = new();
        public List<TourData> Tours { get; set; } = new();
        public Dictionary<string, SoftwareData> Software { get; set; } = new();

        private static readonly JsonSerializerOptions Options = new()
        {
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        public static ServerData Load(string path)
        {
            var data = JsonSerializer.Deserialize<ServerData>(File.ReadAllText(path), Options)
                ?? throw new InvalidDataException($"{path}: empty");
            data.Validate(path);
            return data;
        }

        public UserData User(int id) => Users.FirstOrDefault(u => u.Id == id);

        public TourData Tour(int id) => Tours.FirstOrDefault(t => t.Id == id);

        private void Validate(string path)
        {
            void Check(bool ok, string what)
            {
                if (!ok)
                    throw new InvalidDataException($"{path}: {what}");
            }

            Check(Users.Select(u => u.Id).Distinct().Count() == Users.Count, "duplicate user id");
            Check(Tours.Select(t => t.Id).Distinct().Count() == Tours.Count, "duplicate tour id");
            var estates = Portfolio.Concat(Folders).ToList();
            Check(estates.Select(e => e.Id).Distinct().Count() == estates.Count, "duplicate estate id");
            foreach (var tour in Tours)
            {
                Check(DateTimeOffset.TryParse(tour.Updated, CultureInfo.InvariantCulture, DateTimeStyles.None, out _),
                    $"tour {tour.Id}: bad updated '{tour.Updated}'");
                Check(tour.Owner == null || User(tour.Owner.Value) != null, $"tour {tour.Id}: unknown owner");
            }
            foreach (var estate in estates)
            {
                foreach (var id in estate.Tours)
                    Check(Tour(id) != null, $"estate {estate.Id}: unknown tour {id}");
            }
            foreach (var folder in Folders)
                Check(folder.Owner != null && User(folder.Owner.Value) != null, $"folder {folder.Id}: unknown owner");
        }
    }

    internal sealed class UserData
    {
        public int Id { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string Timezone { get; set; }
        public bool Banned { get; set; }
    }

    internal sealed class EstateData
    {
        public int Id { get; set; }
        public int? Owner { get; set; }
        public string Title { get; set; }
        public string Preview { get; set; }
        public string Created { get; set; }
        public int[] Tours { get; set; } = Array.Empty<int>();
    }

    internal sealed class TourData
    {
        public int Id { get; set; }
        public int? Owner { get; set; }
        public string Title { get; set; }
        public string Preview { get; set; }
        public string Updated { get; set; }
        public int Resolution { get; set; }
    }

    internal sealed class SoftwareData
    {
        [JsonPropertyName("current_version")] public string CurrentVersion { get; set; }
        [JsonPropertyName("download_url")] public string DownloadUrl { get; set; }
        [JsonPropertyName("message")] public JsonNode Message { get; set; }
        [JsonPropertyName("critical")] public bool Critical { get; set; }
    }

    /// <summary>A price request: the e-mail to answer and the chosen option per multichoice key.</summary>
    public sealed class ShadowInvoiceData
    {
        [JsonPropertyName("email")] public string Email { get; set; }
        [JsonPropertyName("choices")] public Dictionary<string, string> Choices { get; set; }
    }
}
