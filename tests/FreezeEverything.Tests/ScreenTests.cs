using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FreezeEverything.Tests
{
    [Collection("game")]
    public class ScreenTests
    {
        readonly TestGame game;

        public ScreenTests(GameFixture fixture)
        {
            game = fixture.Game;
        }

        [Fact]
        public void SlidesGiveWayToTheMenuAfterTenSeconds()
        {
            Assert.IsType<BackgroundScreen>(game.TopScreen);
            game.Run(11);
            Assert.IsType<MainMenuScreen>(game.TopScreen);
        }
    }
}
