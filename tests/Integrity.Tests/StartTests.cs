using Integrity.Screen;
using Integrity.Screen.Title;
using Microsoft.Xna.Framework;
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
                // The options start at their defaults, the ambient grey of Gama 1 included.
                Assert.Equal(new Vector3(0.1f), ScreenManager.Instance.GameDescription.AmbientColor);
            });
        }
    }
}
