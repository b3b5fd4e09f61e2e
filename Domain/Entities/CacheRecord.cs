/*
 * Holds a cache entry's id and the path DeleteTour joins onto the cache folder.
 */
namespace Domain.Entities
{
    public struct CacheRecord
    {
        public string Id { get; set; }
        
        public string Destination { get; set; }
    }
}
