/*
 * Checks start-up and the main menu through TestEngine: which levels are read and built, how the
 * ball ring turns and stops, what each ball does in the main and options menus, and how leaving a
 * level's bounds moves along the level progression. The tests use game.Marker as the name of the
 * front ball and game.Turn to bring a named ball to the front before pressing Enter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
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
                // With no argument the progression list is read and its first level is built
                // behind the menu, with music playing.
                Assert.Equal(new[] { "level1.slv", "level2.slv" }, game.levelProgressionList);
                Assert.Equal("level1.slv", GameState.fileName);
                Assert.NotNull(game.Level.PlayerRoom.player);
                Assert.False(game.inLevel);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }

        [Fact]
        public void StartWithALevelArgumentPlaysThatLevel()
        {
            using (TestEngine game = new TestEngine("level2.slv"))
            {
                // A level argument replaces the progression with that one level and plays it at
                // once.
                Assert.Equal(new[] { "level2.slv" }, game.levelProgressionList);
                Assert.True(game.inLevel);
                Assert.Equal("level2.slv", GameState.fileName);
                game.Tap(Keys.Right);
                Assert.True(game.Player.dimensions.X > 50);
            }
        }

        [Fact]
        public void RingTurnsAndStopsOnACentredBallEnterActsBackspaceGoesBack()
        {
            using (TestEngine game = new TestEngine())
            {
                // After 60 frames the ring has settled with green at the front.
                game.Step(60);
                Assert.Equal("GreenSelected", game.Marker);
                game.Tap(Keys.Right, 6);
                game.Step(60);
                string front = game.Marker;
                Assert.NotEqual("GreenSelected", front);
                // myTime is read before and after 30 more frames; equal values show the ring has
                // stopped on the new front ball.
                object angle = TestEngine.Field(game.menu, "myTime");
                game.Step(30);
                Assert.Equal(angle, TestEngine.Field(game.menu, "myTime"));
                game.Turn("BlueSelected");
                game.Tap(Keys.Enter);
                Assert.Equal("Options", game.Menu);
                game.Tap(Keys.Back);
                Assert.Equal("Main", game.Menu);
            }
        }

        [Fact]
        public void OptionsToggleSoundResolutionAndFullScreenThenGoBack()
        {
            using (TestEngine game = new TestEngine())
            {
                game.Step();
                game.Turn("BlueSelected");
                game.Tap(Keys.Enter);
                // The next two Enter presses switch the window to 1024 by 768 and back to 800
                // wide, so the front option here is resolution.
                game.Tap(Keys.Enter);
                Assert.Equal(1024, game.Window.ClientBounds.Width);
                Assert.Equal(768, game.Window.ClientBounds.Height);
                game.Tap(Keys.Enter);
                Assert.Equal(800, game.Window.ClientBounds.Width);
                game.Turn("RedSelected");
                game.Tap(Keys.Enter);
                Assert.False(game.menu.sound);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                // A second press turns sound back on and the music plays again.
                game.Tap(Keys.Enter);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                game.Turn("GreenSelected");
                game.Tap(Keys.Enter);
                Assert.True(game.graphics.IsFullScreen);
                // Black goes back in options, whereas on the main menu it quits.
                game.Turn("BlackSelected");
                game.Tap(Keys.Enter);
                Assert.Equal("Main", game.Menu);
                Assert.False(game.Exited);
            }
        }

        [Fact]
        public void QuitExits()
        {
            using (TestEngine game = new TestEngine())
            {
                game.Step();
                game.Turn("BlackSelected");
                game.Tap(Keys.Enter);
                Assert.True(game.Exited);
            }
        }

        [Fact]
        public void PlayPlaysTheLevelAtTheTracker()
        {
            using (TestEngine game = new TestEngine())
            {
                game.Step();
                // The test expects the level at levelTracker, the first here, to be played
                // unpaused.
                game.Tap(Keys.Enter, 6);
                Assert.True(game.inLevel);
                Assert.False(game.paused);
                Assert.Equal("level1.slv", GameState.fileName);
            }
        }

        [Fact]
        public void LeavingTheBoundsGoesOnAndAfterTheLastBackToTheFirst()
        {
            using (TestEngine game = new TestEngine())
            {
                game.Step();
                game.Tap(Keys.Enter);
                // WalkOut leaves the level's bounds; levelTracker counts from 1, so 2 means
                // level2.slv.
                game.WalkOut();
                Assert.Equal("level2.slv", GameState.fileName);
                Assert.Equal(2, game.menu.levelTracker);
                // Back to the menu and Play again: the tracker is on the last level.
                game.Tap(Keys.Back);
                game.Tap(Keys.Enter);
                Assert.Equal("level2.slv", GameState.fileName);
                // Past the last level the progression wraps to the first and levelTracker to 1.
                game.WalkOut();
                Assert.Equal("level1.slv", GameState.fileName);
                Assert.Equal(1, game.menu.levelTracker);
            }
        }
    }
}
