/*
 * Immutable form state that the factories build in three shapes: empty with both fields null, an
 * error with only Error set, or a launch with only Launch set. Launch is nullable so the view can
 * test HasValue.
 */
using UiKit.Base;

namespace UiKit.LaunchById
{
    public class LaunchByIdState : IState
    {
        public readonly TourIdRegexExtractorProblem Error;
        public readonly int? Launch;

        private LaunchByIdState(TourIdRegexExtractorProblem error, int? launch)
        {
            Error = error;
            Launch = launch;
        }

        public static LaunchByIdState CreateErrorState(TourIdRegexExtractorProblem error)
        {
            return new LaunchByIdState(error, null);
        }

        public static LaunchByIdState CreateEmptyState()
        {
            return new LaunchByIdState(null, null);
        }

        public static LaunchByIdState CreateLaunchState(int tourId)
        {
            return new LaunchByIdState(null, tourId);
        }
    }
}
