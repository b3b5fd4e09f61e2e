/*
 * Wraps one SQLite connection over cache.db; Open must be called before anything else, and Close
 * drops the connection. Estates and tour badges have their own tables, while cached files are
 * CacheRecord rows that map an id to a path under Folder and are tied to tours through TourMeta
 * for a tour's meta and through TourCacheLink for its other files. A badge's persistence status is
 * stored as JSON text, written by StatusToJson and read back by StatusFromJson.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Domain.Contracts.Cache;
using Domain.Entities;
using Newtonsoft.Json.Linq;
using SQLite4Unity3d;

namespace SharedGateways.Database
{
    /// <summary>
    /// The cache database (cache.db in the cache folder): estates, tour badges, the records of
    /// cached files and which tours link them.
    /// </summary>
    public class Database : ICacheLinker, ICacheDatabase, ITourCacheRecord
    {
        /// <summary>
        /// Null before Open and after Close; every query goes through it, so a call outside that
        /// window throws.
        /// </summary>
        private SQLiteConnection connection;

        /// <summary>
        /// The cache folder; cached files lie under it at their record's Destination.
        /// </summary>
        public string Folder { get; private set; }

        public void Open(Uri cacheFolder)
        {
            Folder = cacheFolder.LocalPath;
            // The flags omit Create, so cache.db must already exist or opening fails; no table is
            // created here.
            connection = new SQLiteConnection(Path.Combine(Folder, "cache.db"), SQLiteOpenFlags.ReadWrite);
        }

        public void Close()
        {
            // A second call, or a call before Open, does nothing because of the null check.
            connection?.Close();
            connection = null;
        }

        public Estate? GetEstate(int estateId)
        {
            var rows = connection.Query<EstateRow>("SELECT * FROM Estate WHERE Id = ?", estateId);
            return rows.Count == 0
                ? (Estate?) null
                : new Estate(rows[0].Id, rows[0].Title, rows[0].TourCount, rows[0].Preview, rows[0].Created);
        }

        /// <summary>
        /// INSERT OR REPLACE overwrites any row that clashes on a unique key, so saving the same
        /// estate twice leaves one row holding the latest fields.
        /// </summary>
        public void InsertOrReplace(Estate estate) =>
            connection.Execute("INSERT OR REPLACE INTO Estate (Id, Title, TourCount, Preview, Created) VALUES (?, ?, ?, ?, ?)",
                estate.Id, estate.Title, estate.TourCount, estate.Preview, estate.Created);

        public TourBadge? GetTour(int tourId)
        {
            var rows = connection.Query<TourBadgeRow>("SELECT * FROM TourBadge WHERE Id = ?", tourId);
            return rows.Count == 0 ? (TourBadge?) null : rows[0].ToBadge();
        }

        /// <summary>
        /// Null when the table cannot be read.
        /// </summary>
        public TourBadge[] GetAllTours()
        {
            try
            {
                // Any exception, including a bad Status or Updated value in a single row, makes
                // the whole result null instead of a partial array.
                return connection.Query<TourBadgeRow>("SELECT * FROM TourBadge").Select(row => row.ToBadge()).ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Updated is converted to UTC (an Unspecified time is taken as local) and written in
        /// round-trip "o" format, which ToBadge parses back with RoundtripKind as a UTC DateTime.
        /// </summary>
        public void InsertOrReplace(TourBadge badge) =>
            connection.Execute("INSERT OR REPLACE INTO TourBadge (Id, Title, Preview, Updated, Status) VALUES (?, ?, ?, ?, ?)",
                badge.Id, badge.Title, badge.Preview, badge.Updated.ToUniversalTime().ToString("o"),
                StatusToJson(badge.PersistenceStatus).ToString());

        public CacheRecord? GetRecord(string recordId)
        {
            var rows = connection.Query<RecordRow>("SELECT * FROM CacheRecord WHERE Id = ?", recordId);
            return rows.Count == 0 ? (CacheRecord?) null : rows[0].ToRecord();
        }

        public void InsertOrReplace(CacheRecord record) =>
            connection.Execute("INSERT OR REPLACE INTO CacheRecord (Id, Destination) VALUES (?, ?)", record.Id, record.Destination);

        /// <summary>
        /// Deletes only the record row; the file on disk and any TourCacheLink rows pointing at it
        /// stay.
        /// </summary>
        public void Remove(string recordId) =>
            connection.Execute("DELETE FROM CacheRecord WHERE Id = ?", recordId);

        /// <summary>
        /// ExecuteScalar gives null when the tour has no TourMeta row, and callers treat that as no
        /// meta.
        /// </summary>
        public string GetMetaRecordId(int tourId) =>
            connection.ExecuteScalar<string>("SELECT CacheRecordId FROM TourMeta WHERE TourId = ?", tourId);

        public void SetMetaRecord(int tourId, CacheRecord record)
        {
            // The record is saved first, so the TourMeta row written next points at a record that
            // exists.
            InsertOrReplace(record);
            connection.Execute("INSERT OR REPLACE INTO TourMeta (TourId, CacheRecordId) VALUES (?, ?)", tourId, record.Id);
        }

        /// <summary>
        /// Removes the tour's meta: its file, its record and the row that points at it.
        /// </summary>
        public void Remove(int tourId)
        {
            var recordId = GetMetaRecordId(tourId);
            if (recordId == null) return;
            var record = GetRecord(recordId);
            // The file is deleted first, then the record, then the TourMeta row; if the record row
            // is already gone, the rows are still cleared.
            if (record.HasValue) File.Delete(Path.Combine(Folder, record.Value.Destination));
            Remove(recordId);
            connection.Execute("DELETE FROM TourMeta WHERE TourId = ?", tourId);
        }

        /// <summary>
        /// Lists the records of every file linked to the tour; ToArray runs the query at once, so
        /// later link changes do not affect the result.
        /// </summary>
        public IEnumerable<CacheRecord> GetLinkedRecords(int tourId) =>
            connection.Query<RecordRow>(
                "SELECT CacheRecord.* FROM CacheRecord JOIN TourCacheLink ON TourCacheLink.CacheRecordId = CacheRecord.Id WHERE TourCacheLink.TourId = ?",
                tourId).Select(row => row.ToRecord()).ToArray();

        /// <summary>
        /// Drops the tour's links only; records and files stay, and LinkCount tells whether another
        /// tour still uses a record.
        /// </summary>
        public void UnlinkAll(int tourId) =>
            connection.Execute("DELETE FROM TourCacheLink WHERE TourId = ?", tourId);

        public int LinkCount(string recordId) =>
            connection.ExecuteScalar<int>("SELECT COUNT(*) FROM TourCacheLink WHERE CacheRecordId = ?", recordId);

        /// <summary>
        /// INSERT OR IGNORE means linking the same tour and record twice leaves one row, given a
        /// unique key on the pair.
        /// </summary>
        public void Link(int tourId, string recordId) =>
            connection.Execute("INSERT OR IGNORE INTO TourCacheLink (TourId, CacheRecordId) VALUES (?, ?)", tourId, recordId);

        /// <summary>
        /// Every status gets Kind, its runtime class name, and DownloadedBytes, and each case adds
        /// the fields StatusFromJson reads back. For example, an Online status with 0 of 5000 bytes
        /// becomes {Kind: Online, DownloadedBytes: 0, Size: 5000}.
        /// </summary>
        private static JObject StatusToJson(TourPersistenceStatus status)
        {
            var json = new JObject {["Kind"] = status.GetType().Name, ["DownloadedBytes"] = status.DownloadedBytes};
            switch (status)
            {
                case TourPersistenceStatus.Online online:
                    json["Size"] = online.TourSizeInBytes;
                    break;
                case TourPersistenceStatus.Order order:
                    json["Resolution"] = order.TexturesResolution;
                    // Origin nests the replaced status recursively, so that status survives a
                    // reload.
                    json["Origin"] = StatusToJson(order.GetRevertedStatus());
                    break;
                case TourPersistenceStatus.Deprecated deprecated:
                    json["Size"] = deprecated.TargetSizeAfterUpdate;
                    json["Resolution"] = deprecated.TexturesResolution;
                    break;
                case TourPersistenceStatus.Downloading downloading:
                    json["Size"] = downloading.TourSizeInBytes;
                    json["Resolution"] = downloading.TexturesResolution;
                    break;
                case TourPersistenceStatus.Crash crash:
                    json["Size"] = crash.TourSizeInBytes;
                    json["Reason"] = crash.Reason;
                    break;
                case TourPersistenceStatus.Offline offline:
                    json["Resolution"] = offline.TexturesResolution;
                    break;
            }
            return json;
        }

        private static TourPersistenceStatus StatusFromJson(JObject json)
        {
            var bytes = json.Value<long>("DownloadedBytes");
            var size = json.Value<long?>("Size") ?? 0;
            var resolution = json.Value<int?>("Resolution") ?? 0;
            switch (json.Value<string>("Kind"))
            {
                case nameof(TourPersistenceStatus.Order):
                    // Only a Deprecated or Online origin becomes an Order again; any other origin
                    // is returned as it is, and the order is dropped.
                    return StatusFromJson((JObject) json["Origin"]) switch
                    {
                        TourPersistenceStatus.Deprecated deprecated => new TourPersistenceStatus.Order(deprecated, resolution),
                        TourPersistenceStatus.Online online => new TourPersistenceStatus.Order(online, resolution),
                        var other => other
                    };
                case nameof(TourPersistenceStatus.Deprecated):
                    return new TourPersistenceStatus.Deprecated(bytes, size, resolution);
                case nameof(TourPersistenceStatus.Downloading):
                    return new TourPersistenceStatus.Downloading(bytes, size, resolution);
                case nameof(TourPersistenceStatus.Crash):
                    return new TourPersistenceStatus.Crash(json.Value<string>("Reason"), size);
                case nameof(TourPersistenceStatus.Offline):
                    return new TourPersistenceStatus.Offline(bytes, resolution);
                case nameof(TourPersistenceStatus.DeleteOrder):
                    return new TourPersistenceStatus.DeleteOrder();
                case nameof(TourPersistenceStatus.Deleting):
                    return new TourPersistenceStatus.Deleting();
                // An unknown or missing Kind falls back to Online; Size defaults to 0 when absent.
                default:
                    return new TourPersistenceStatus.Online(bytes, size);
            }
        }

        private class RecordRow
        {
            public string Id { get; set; }
            public string Destination { get; set; }

            public CacheRecord ToRecord() => new CacheRecord {Id = Id, Destination = Destination};
        }

        private class EstateRow
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public int TourCount { get; set; }
            public string Preview { get; set; }
            public string Created { get; set; }
        }

        private class TourBadgeRow
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public string Preview { get; set; }
            public string Updated { get; set; }
            public string Status { get; set; }

            /// <summary>
            /// Status must hold valid JSON and Updated a parseable date; a failure of either
            /// throws, which GetAllTours turns into null while GetTour lets it escape.
            /// </summary>
            public TourBadge ToBadge() =>
                new TourBadge(Id, Title, Preview, StatusFromJson(JObject.Parse(Status)),
                    DateTime.Parse(Updated, null, System.Globalization.DateTimeStyles.RoundtripKind));
        }
    }
}
