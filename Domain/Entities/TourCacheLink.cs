/*
 * Links a tour id to the id of its cache record.
 */
namespace Domain.Entities
{
    public struct TourCacheLink
    {
        public int TourId { set; get; }
        public string CacheRecordId { set; get; }
    }
}
