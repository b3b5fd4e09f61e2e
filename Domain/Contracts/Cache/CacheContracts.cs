using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using Domain.Entities;

namespace Domain.Contracts.Cache
{
    /// <summary>
    /// Which cached files belong to which tours; a file shared by two tours has two links.
    /// </summary>
    public interface ICacheLinker
    {
        IEnumerable<CacheRecord> GetLinkedRecords(int tourId);
        void UnlinkAll(int tourId);
        int LinkCount(string recordId);
        void Link(int tourId, string recordId);
    }

    public interface ICacheDatabase
    {
        void Remove(string recordId);
    }

    public interface ITourCacheRecord
    {
        void Remove(int tourId);
    }

    public interface ICache<TKey, TValue>
    {
        UniTask<TValue> Get(TKey key, CancellationToken cancellationToken = default);
        void Put(TKey key, TValue value, bool linkedToTour);
        bool Has(TKey key);
    }

    /// <summary>
    /// The raw meta of downloaded tours; Get gives null for a tour that has none.
    /// </summary>
    public interface ITourMetaCache
    {
        UniTask<string> Get(int tourId);
        void Put(int tourId, string rawMeta);
    }
}
