/*
 * Tests how the launch-by-id presenter pulls a tour id out of free text. From a link, 501 becomes
 * the tour to launch and no error is set. Text with no digits sets an IsNullOrEmpty error that a
 * Clear intent removes.
 */
using UiKit.LaunchById;
using Xunit;

namespace TourPlayer.Tests.UiKit
{
    public class LaunchByIdTests
    {
        [Fact]
        public void ALinkGivesTheTourToLaunch()
        {
            using var lobby = new Lobby();

            // The link holds two numbers, 501 in the path and 7 in the query, and the expected 501
            // shows the path one is taken.
            lobby.LaunchById.Dispatch(new LaunchByIdIntent.TryLaunch("https://tours.example/tour/501?from=7"));

            Assert.Equal(501, lobby.LaunchById.State.Value.Launch);
            Assert.Null(lobby.LaunchById.State.Value.Error);
        }

        [Fact]
        public void TextWithNoNumberIsAnErrorUntilCleared()
        {
            using var lobby = new Lobby();

            lobby.LaunchById.Dispatch(new LaunchByIdIntent.TryLaunch("no number here"));

            Assert.IsType<TourIdRegexExtractorProblem.IsNullOrEmpty>(lobby.LaunchById.State.Value.Error);
            Assert.Null(lobby.LaunchById.State.Value.Launch);

            lobby.LaunchById.Dispatch(new LaunchByIdIntent.Clear());

            Assert.Null(lobby.LaunchById.State.Value.Error);
        }
    }
}
