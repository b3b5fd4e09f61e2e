/*
 * Extracts a tour id from input text, or returns an extraction problem.
 */
using Domain.Entities;
using UiKit.Base;

namespace UiKit.LaunchById
{
    public interface ILaunchByIdInteractor: IInteractor
    {
        Either<TourIdRegexExtractorProblem, int> GetTourId(string inputText);
    }
}
