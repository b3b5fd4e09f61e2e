/*
 * Maps each key's absolute URI to a file under files/ whose name is the lowercase hex SHA-1 of
 * that URI plus the path's extension, and records the mapping in the database. A value counts as
 * cached only when both the record and its file exist, so a record whose file has gone reads as a
 * miss.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Cysharp.Threading.Tasks;
using Domain.Entities;

namespace SharedGateways.Cache
{
    /// <summary>
    /// Keeps each value as a file under the cache folder, named after its key, with its record in
    /// the database.
    /// </summary>
    public abstract class BlobCache
    {
        protected readonly Database.Database Database;

        protected BlobCache(Database.Database database)
        {
            Database = database;
        }

        public bool Has(Uri key) => Database.GetRecord(key.AbsoluteUri) is CacheRecord record && File.Exists(PathOf(record));

        protected async UniTask<byte[]> Read(Uri key, CancellationToken cancellationToken)
        {
            if (!(Database.GetRecord(key.AbsoluteUri) is CacheRecord record) || !File.Exists(PathOf(record)))
                return null;
            return await File.ReadAllBytesAsync(PathOf(record), cancellationToken);
        }

        protected void Write(Uri key, byte[] value)
        {
            // For a key ending in /tour/1.png the destination is files/ followed by 40 hex digits
            // and .png; a query string changes the hash but not the extension.
            var record = new CacheRecord {Id = key.AbsoluteUri, Destination = DestinationOf(key.AbsoluteUri, Path.GetExtension(key.AbsolutePath))};
            // The folder may not exist yet; the record is written only after the file, so a write
            // that throws leaves no record behind.
            Directory.CreateDirectory(Path.GetDirectoryName(PathOf(record)));
            File.WriteAllBytes(PathOf(record), value);
            Database.InsertOrReplace(record);
        }

        protected string PathOf(CacheRecord record) => Path.Combine(Database.Folder, record.Destination);

        protected static string DestinationOf(string key, string extension) =>
            Path.Combine("files", Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(key))).ToLowerInvariant() + extension);
    }
}
