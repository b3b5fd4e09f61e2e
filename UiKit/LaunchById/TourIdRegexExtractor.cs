/*
 * Pulls a tour id out of free text. Execute first tries the tour link pattern and returns its id
 * when that succeeds. Otherwise it returns whatever the first-number search gives, so a problem
 * from the link step is never reported. The three problem types name the ways each step can fail.
 */
using System.Text.RegularExpressions;
using Domain.Entities;

namespace UiKit.LaunchById
{
    public class TourIdRegexExtractor
    {
        public Either<TourIdRegexExtractorProblem, int> Execute(string input)
        {
            var fromLink = ExtractFromTourLink(input);
            if (fromLink.TryGetRight(out _))
                return fromLink;

            return ExtractFirstNumber(input);
        }

        private Either<TourIdRegexExtractorProblem, int> ExtractFromTourLink(string input)
        {
            // Only capture group 1, the digits after the tour path, is read below.
            Match match = Regex.Match(input, @"\s*https?:\/\/velvovex.com\/tour\/(\d+)\s*");

            if (match.Groups.Count < 2)
                return Either<TourIdRegexExtractorProblem, int>.From(
                    new TourIdRegexExtractorProblem.GroupCollectionCountProblem());

            // A run of digits too large for int fails TryParse and yields ParseProblem instead of
            // an id.
            if (int.TryParse(match.Groups[1].Value, out var tourId))
                return Either<TourIdRegexExtractorProblem, int>.From(tourId);

            return Either<TourIdRegexExtractorProblem, int>.From(
                new TourIdRegexExtractorProblem.ParseProblem());
        }

        private Either<TourIdRegexExtractorProblem, int> ExtractFirstNumber(string input)
        {
            // Takes the first run of digits anywhere: "id 42 room 7" gives 42, while text with no
            // digits gives an empty match value and IsNullOrEmpty.
            Match match = Regex.Match(input, @"\d+");

            if (string.IsNullOrEmpty(match.Value))
                return Either<TourIdRegexExtractorProblem, int>.From(
                    new TourIdRegexExtractorProblem.IsNullOrEmpty());

            if (int.TryParse(match.Value, out var tourId))
                return Either<TourIdRegexExtractorProblem, int>.From(tourId);

            return Either<TourIdRegexExtractorProblem, int>.From(
                new TourIdRegexExtractorProblem.ParseProblem());
        }
    }

    public abstract class TourIdRegexExtractorProblem
    {
        public class GroupCollectionCountProblem : TourIdRegexExtractorProblem
        {
        }

        public class IsNullOrEmpty : TourIdRegexExtractorProblem
        {
        }

        public class ParseProblem : TourIdRegexExtractorProblem
        {
        }
    }
}
