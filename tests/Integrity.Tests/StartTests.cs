using Integrity.Screen.Title;
using Xunit;

namespace Integrity.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameStartsAtTheTitleScreen()
        {
            GameDriver.Run(() =>
            {
                GameDriver.Start();
                GameDriver.Frames(5);
                Assert.IsType<TitleScreen>(GameDriver.Current);
            });
        }
    }
}
