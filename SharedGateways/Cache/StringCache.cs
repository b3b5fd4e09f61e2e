/*
 * Stores text as UTF-8 bytes in BlobCache's files and decodes it back on Get.
 */
using System;
using System.Text;
using System.Threading;
using Cysharp.Threading.Tasks;
using Domain.Contracts.Cache;

namespace SharedGateways.Cache
{
    /// <summary>
    /// Downloaded text files; null for a key that is not cached.
    /// </summary>
    public class StringCache : BlobCache, ICache<Uri, string>
    {
        public StringCache(Database.Database database) : base(database)
        {
        }

        public async UniTask<string> Get(Uri key, CancellationToken cancellationToken = default)
        {
            var bytes = await Read(key, cancellationToken);
            // A miss stays null instead of becoming an empty string, so callers can tell an absent
            // value from an empty one.
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public void Put(Uri key, string value, bool persistent) => Write(key, Encoding.UTF8.GetBytes(value));
    }
}
