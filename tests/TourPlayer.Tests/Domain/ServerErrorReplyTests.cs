/*
 * Checks that replies which are not JSON, such as an HTML gateway page or a plain text line,
 * neither throw nor deserialize into a server error.
 */
using Domain.UseCases.Api.Server;
using Xunit;

namespace TourPlayer.Tests.Domain
{
    public class ServerErrorReplyTests
    {
        [Fact]
        public void AReplyThatIsNotJsonIsNoServerError()
        {
            // The check passes by not throwing.
            VelvovexErrorDeserializer.ThrowIfVelvovexError("<html><body>502 Bad Gateway</body></html>");
            Assert.Null(VelvovexErrorDeserializer.Deserialize("Internal Server Error"));
        }
    }
}
