using UiKit.LaunchById;
using Xunit;

namespace TourPlayer.Tests.UiKit
{
    public class LaunchByIdTests
    {
        [Theory]
        [InlineData("https://tours.example/tour/501", 501)]
        [InlineData("  42 ", 42)]
        [InlineData("tour 42 and 7", 42)]
        public void ALinkOrANumberGivesTheTourToLaunch(string input, int tourId)
        {
            using var lobby = new Lobby();

            lobby.LaunchById.Dispatch(new LaunchByIdIntent.TryLaunch(input));

            Assert.Equal(tourId, lobby.LaunchById.State.Value.Launch);
            Assert.Null(lobby.LaunchById.State.Value.Error);
        }

        [Theory]
        [InlineData("no number here")]
        [InlineData("")]
        public void TextWithNoNumberIsAnErrorUntilCleared(string input)
        {
            using var lobby = new Lobby();

            lobby.LaunchById.Dispatch(new LaunchByIdIntent.TryLaunch(input));

            Assert.IsType<TourIdRegexExtractorProblem.IsNullOrEmpty>(lobby.LaunchById.State.Value.Error);
            Assert.Null(lobby.LaunchById.State.Value.Launch);

            lobby.LaunchById.Dispatch(new LaunchByIdIntent.Clear());

            Assert.Null(lobby.LaunchById.State.Value.Error);
        }
    }
}
