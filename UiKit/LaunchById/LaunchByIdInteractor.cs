/*
 * Hands the raw input to the injected extractor and returns its result unchanged: either a problem
 * explaining why no tour id was found, or the id.
 */
using Domain.Entities;
using UiKit.Base;

namespace UiKit.LaunchById
{
    public class LaunchByIdInteractor : ILaunchByIdInteractor
    {
        private readonly TourIdRegexExtractor tourIdRegexExtractor;

        public LaunchByIdInteractor(TourIdRegexExtractor tourIdRegexExtractor)
        {
            this.tourIdRegexExtractor = tourIdRegexExtractor;
        }

        public Either<TourIdRegexExtractorProblem, int> GetTourId(string inputText)
        {
            return tourIdRegexExtractor.Execute(inputText);
        }
    }
}
