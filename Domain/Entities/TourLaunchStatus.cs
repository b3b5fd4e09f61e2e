/*
 * Represents the launch state of a tour as a family of nested subclasses, each carrying only the
 * data its state needs, and consumers tell states apart by type testing the instance. Launching
 * holds the parsed metadata and chosen resolution. Playing and Stopping also hold the running tour
 * object. MetaNotFound records which tour it concerns and one of two error values, and the two
 * failure states keep the exception that caused them.
 */
using Core;
using Core.Utils.TourMetaDataDeserializing;

namespace Domain.Entities
{
    /// <summary>
    /// The base class is not abstract, so a plain TourLaunchStatus instance can also be created.
    /// </summary>
    public class TourLaunchStatus
    {
        public class NothingIsHappening : TourLaunchStatus
        {

        }

        public class GettingMeta : TourLaunchStatus
        {
        }

        public class Launching : TourLaunchStatus
        {
            public readonly TourMetaData Meta;
            public readonly int Resolution;

            public Launching(TourMetaData meta, int resolution)
            {
                Meta = meta;
                Resolution = resolution;
            }
        }

        public class Playing : TourLaunchStatus
        {
            public readonly TourMetaData Meta;
            public readonly int Resolution;
            public readonly ITourObject TourObject;

            public Playing(TourMetaData meta, int resolution, ITourObject tourObject)
            {
                Meta = meta;
                Resolution = resolution;
                TourObject = tourObject;
            }
        }

        public class MetaNotFound : TourLaunchStatus
        {
            public readonly int TourId;
            /// <summary>
            /// Holds one of the two values of the nested ErrorMessage enum.
            /// </summary>
            public readonly ErrorMessage errorMessage;

            public MetaNotFound(int tourId, ErrorMessage errorMessage)
            {
                TourId = tourId;
                this.errorMessage = errorMessage;
            }

            public enum ErrorMessage
            {
                BadInternet, GetMetaError
            }
        }

        public class Stopping : TourLaunchStatus
        {
            public readonly TourMetaData Meta;
            public readonly int Resolution;
            public readonly ITourObject TourObject;

            public Stopping(TourMetaData meta, int resolution, ITourObject tourObject)
            {
                Meta = meta;
                Resolution = resolution;
                TourObject = tourObject;
            }
        }

        public class UnableToReadMeta : TourLaunchStatus
        {
            /// <summary>
            /// The whole exception is kept, so its type and stack trace stay available to whoever
            /// handles this state.
            /// </summary>
            public readonly System.Exception Cause;

            public UnableToReadMeta(System.Exception cause)
            {
                Cause = cause;
            }
        }

        public class FailedToLaunchTour : TourLaunchStatus
        {
            public readonly System.Exception Cause;

            public FailedToLaunchTour(System.Exception cause)
            {
                Cause = cause;
            }
        }
    }
}
