/*
 * Keeps each tour's raw meta text as meta/<tourId>.json under the database folder, with a
 * CacheRecord whose id is meta/<tourId> and a TourMeta row linking the tour to that record. Get
 * walks the chain back: from tour id to record id, from record to path, and from path to file.
 */
using System.IO;
using Cysharp.Threading.Tasks;
using Domain.Contracts.Cache;
using Domain.Entities;

namespace SharedGateways.Cache
{
    /// <summary>
    /// The raw meta of downloaded tours, a file per tour; null for a tour without one.
    /// </summary>
    public class TourMetaCache : ITourMetaCache
    {
        private readonly Database.Database database;

        public TourMetaCache(Database.Database database)
        {
            this.database = database;
        }

        public async UniTask<string> Get(int tourId)
        {
            var recordId = database.GetMetaRecordId(tourId);
            // A break at any link (no TourMeta row, no record or no file) yields null rather than
            // an error.
            if (recordId == null || !(database.GetRecord(recordId) is CacheRecord record)) return null;
            var path = Path.Combine(database.Folder, record.Destination);
            return File.Exists(path) ? await File.ReadAllTextAsync(path) : null;
        }

        public void Put(int tourId, string rawMeta)
        {
            var record = new CacheRecord {Id = $"meta/{tourId}", Destination = Path.Combine("meta", $"{tourId}.json")};
            var path = Path.Combine(database.Folder, record.Destination);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, rawMeta);
            database.SetMetaRecord(tourId, record);
        }
    }
}
