CREATE TABLE TourMeta (TourId INTEGER PRIMARY KEY NOT NULL, CacheRecordId TEXT NOT NULL)

CREATE INDEX TourCacheLinkRecord ON TourCacheLink (CacheRecordId)
