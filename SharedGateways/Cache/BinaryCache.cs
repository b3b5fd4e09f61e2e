using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Domain.Contracts.Cache;

namespace SharedGateways.Cache
{
    /// <summary>
    /// Downloaded files as bytes; null for a key that is not cached.
    /// </summary>
    public class BinaryCache : BlobCache, ICache<Uri, byte[]>
    {
        public BinaryCache(Database.Database database) : base(database)
        {
        }

        public UniTask<byte[]> Get(Uri key, CancellationToken cancellationToken = default) => Read(key, cancellationToken);

        public void Put(Uri key, byte[] value, bool persistent) => Write(key, value);
    }
}
