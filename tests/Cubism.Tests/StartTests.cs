/*
 * Starts the game and checks its first screen: Start holds focus, and Options, Credits, Exit and
 * the Guest name are shown.
 */
using Xunit;

namespace Cubism.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheFrontMenuForTheGuest()
        {
            using (GameRunner game = new GameRunner())
            {
                // The text that Do returns is searched for each label.
                string screen = game.Do();
                Assert.True(MenuJobTests.Focused(screen, "Start"));
                Assert.Contains("text \"Options\"", screen);
                Assert.Contains("text \"Credits\"", screen);
                Assert.Contains("text \"Exit\"", screen);
                Assert.Contains("text \"Guest\"", screen);
            }
        }
    }
}
