using System.IO;
using Microsoft.Xna.Framework.Media;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Spalva.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartReadsTheProgressionBuildsTheFirstLevelAndOpensTheMenu()
        {
            using (TestEngine game = new TestEngine())
            {
                Assert.Equal(new[] { "level1.slv", "level2.slv" }, game.levelProgressionList);
                Assert.Equal("level1.slv", GameState.fileName);
                Assert.NotNull(game.Level.PlayerRoom.player);
                Assert.False(game.inLevel);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }
    }
}
