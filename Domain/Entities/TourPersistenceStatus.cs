/*
 * Describes where a tour stands in local storage as a set of nested subclasses; the private
 * constructor lets only types nested here derive from it. Every status carries DownloadedBytes,
 * and each subclass adds its own sizes or resolution. Order wraps the status it was created from
 * so GetRevertedStatus can hand it back. Equality requires the same runtime type and byte count,
 * then defers to each subclass's EqualsValue, which decides which extra fields count.
 */
using System;

namespace Domain.Entities
{
    public abstract class TourPersistenceStatus
    {
        public readonly long DownloadedBytes;

        /// <summary>
        /// The default of zero applies to Crash, DeleteOrder and Deleting, which pass no byte
        /// count.
        /// </summary>
        private TourPersistenceStatus(long downloadedBytes = 0)
        {
            DownloadedBytes = downloadedBytes;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is TourPersistenceStatus)) return false;
            // The exact type check keeps, for example, an Online and a Downloading with equal
            // bytes from comparing equal before EqualsValue runs.
            if (obj.GetType() != GetType()) return false;
            var another = (TourPersistenceStatus) obj;
            if (another.DownloadedBytes != DownloadedBytes) return false;
            return EqualsValue(another);
        }

        protected abstract bool EqualsValue(TourPersistenceStatus obj);

        public class Online : TourPersistenceStatus
        {
            public readonly long TourSizeInBytes;

            public Online(long downloadedBytes = 0, long tourSizeInBytes = 0)
                : base(downloadedBytes)
            {
                TourSizeInBytes = tourSizeInBytes;
            }

            /// <summary>
            /// Reports the larger of expected size and bytes already downloaded, so a size of 0
            /// with 500 bytes downloaded gives 500.
            /// </summary>
            public long MaxBytes => Math.Max(TourSizeInBytes, DownloadedBytes);

            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is Online another &&
                       TourSizeInBytes == another.TourSizeInBytes;
            }
        }

        public class Order : TourPersistenceStatus
        {
            /// <summary>
            /// Kept so GetRevertedStatus can return it and EqualsValue can compare it.
            /// </summary>
            private readonly TourPersistenceStatus origin;
            public readonly long TourSizeInBytes;
            public readonly int TexturesResolution;

            public long MaxBytes => Math.Max(TourSizeInBytes, DownloadedBytes);

            public Order(Online origin, int texturesResolution)
                : base(origin.DownloadedBytes)
            {
                this.origin = origin;
                TourSizeInBytes = origin.TourSizeInBytes;
                TexturesResolution = texturesResolution;
            }

            /// <summary>
            /// A Crash always has zero DownloadedBytes, so this order starts at zero, and
            /// TexturesResolution stays 0 because none is given.
            /// </summary>
            public Order(Crash origin)
                : base(origin.DownloadedBytes)
            {
                this.origin = origin;
                TourSizeInBytes = origin.TourSizeInBytes;
            }

            /// <summary>
            /// Downloaded bytes restart at 0 and the size becomes the post-update target, so a
            /// Deprecated with a target of 900 gives an order of 0 out of 900.
            /// </summary>
            public Order(Deprecated origin, int texturesResolution)
                : base(0)
            {
                this.origin = origin;
                this.TourSizeInBytes = origin.TargetSizeAfterUpdate;
                this.TexturesResolution = texturesResolution;
            }

            /// <summary>
            /// A Crash origin becomes an Online with the crash's byte count and size; any other
            /// origin is returned as the same instance.
            /// </summary>
            public TourPersistenceStatus GetRevertedStatus()
            {
                switch (origin)
                {
                    case Crash crash: return new Online(crash.DownloadedBytes, crash.TourSizeInBytes);
                    default: return origin;
                }
            }

            /// <summary>
            /// Two orders are equal only if their origins are equal as well; TexturesResolution is
            /// not compared.
            /// </summary>
            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is Order another && TourSizeInBytes == another.TourSizeInBytes && origin.Equals(another.origin);
            }
        }

        public class Deprecated : TourPersistenceStatus
        {
            public readonly long TargetSizeAfterUpdate;
            public readonly int TexturesResolution;

            public Deprecated(long downloadedBytes, long targetSizeAfterUpdate, int texturesResolution)
                : base(downloadedBytes)
            {
                TargetSizeAfterUpdate = targetSizeAfterUpdate;
                TexturesResolution = texturesResolution;
            }

            /// <summary>
            /// TexturesResolution is not compared; DownloadedBytes was already checked by the base
            /// Equals.
            /// </summary>
            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is Deprecated another && TargetSizeAfterUpdate == another.TargetSizeAfterUpdate;
            }
        }

        public class Downloading : TourPersistenceStatus
        {
            public readonly int TexturesResolution;
            public readonly long TourSizeInBytes;

            public Downloading(long downloadedBytes, long tourSizeInBytes, int texturesResolution)
                : base(downloadedBytes)
            {
                TourSizeInBytes = tourSizeInBytes;
                TexturesResolution = texturesResolution;
            }

            public long MaxBytes => Math.Max(TourSizeInBytes, DownloadedBytes);

            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                // Downloaded bytes were checked by the base Equals and size is checked here;
                // TexturesResolution is ignored.
                return obj is Downloading another && TourSizeInBytes == another.TourSizeInBytes;
            }

            public override string ToString()
            {
                return $"TourPersistenceStatus::Downloading(downloadedBytes = {DownloadedBytes}, tourSizeInBytes = {TourSizeInBytes})";
            }
        }

        public class Crash : TourPersistenceStatus
        {
            public readonly string Reason;
            public readonly long TourSizeInBytes;

            /// <summary>
            /// The parameterless base call leaves DownloadedBytes at zero, so a crash keeps only
            /// its reason and expected size.
            /// </summary>
            public Crash(string reason, long tourSizeInBytes)
                : base()
            {
                Reason = reason;
                TourSizeInBytes = tourSizeInBytes;
            }

            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is Crash another && Reason == another.Reason && TourSizeInBytes == another.TourSizeInBytes;
            }
        }

        public class Offline : TourPersistenceStatus
        {
            public readonly int TexturesResolution;
            /// <summary>
            /// The tour size is stored as DownloadedBytes, since Offline has no separate size
            /// field.
            /// </summary>
            public Offline(long tourSizeInBytes, int texturesResolution)
                : base(tourSizeInBytes)
            {
                TexturesResolution = texturesResolution;
            }

            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                // Only the type is checked here, so two Offline statuses compare by byte count
                // alone and resolution is ignored.
                return obj is Offline;
            }
        }

        public class DeleteOrder : TourPersistenceStatus
        {
            public DeleteOrder()
                : base()
            {
            }
            /// <summary>
            /// Every DeleteOrder has zero bytes and no other fields, so any two are equal; Deleting
            /// below follows the same rule.
            /// </summary>
            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is DeleteOrder;
            }
        }

        public class Deleting : TourPersistenceStatus
        {
            public Deleting()
                : base()
            {
            }
            protected override bool EqualsValue(TourPersistenceStatus obj)
            {
                return obj is Deleting;
            }
        }
    }
}
