/*
 * Drives the game through TestEngine by pressing keys and stepping frames, checking cut-scene
 * pages, the pause menu, leaving with Backspace or Escape, the fallback when a level cannot load,
 * F2 restarts and the K controls picture. Several tests read private state through
 * TestEngine.Field or sample screen pixels, so they rely on the exact frame counts below.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Spalva.Tests
{
    public class LevelFlowTests
    {
        /// <summary>
        /// Frames the tests wait for an F2 restart to finish.
        /// </summary>
        const int LOAD_TIME = 20;
        /// <summary>
        /// Frames a cut-scene page must stay up before a key turns it; a press sooner is ignored.
        /// </summary>
        const int COOLDOWN = 20;

        /// <summary>
        /// Writes a level named cut with a two-page cut scene; its result is passed where a level
        /// file name is expected, and the tests then see GameState.fileName as cut.slv. The doubled
        /// backslash puts a literal backslash-n into the level text.
        /// </summary>
        internal static string CutLevel()
        {
            return Slv.Write("cut", 800, 600, 800, 600, "0.5", Slv.Player(50, 500), Slv.Floor(0, 800, 575),
                "<cutscene><art>Content/images/Gamut.png</art><color>White</color><x>10</x><y>20</y>"
                + "<text>Page one\\nline two</text><text>Page two</text></cutscene>\n");
        }

        /// <summary>Any key turns a page once the cooldown has run out; the last press plays the level.</summary>
        static void TurnPages(TestEngine game, int pages)
        {
            // Runs pages + 1 times, so two pages take three presses, the last of which leaves the
            // scene.
            for (int i = 0; i <= pages; i++)
            {
                Assert.IsType<CutScene>(game.Current);
                game.Step(COOLDOWN);
                game.Tap(Keys.Space);
            }
        }

        [Fact]
        public void CutScenePagesTurnOnAKeyAfterTheCooldownThenTheLevelIsPlayed()
        {
            using (TestEngine game = new TestEngine(CutLevel()))
            {
                // Backspace leaves the level this engine started in, and the 60 frames let the
                // menu settle before Enter plays.
                game.Tap(Keys.Back);
                game.Step(60);
                game.Tap(Keys.Enter);
                Assert.True(game.inLevel);
                CutScene scene = Assert.IsType<CutScene>(game.Current);
                // Pressed before any cooldown has passed, so the page queue still holds both
                // pages.
                game.Tap(Keys.Space);
                Assert.Equal(2, ((Queue<string>)TestEngine.Field(scene, "text")).Count);
                game.Step(COOLDOWN);
                game.Tap(Keys.Space);
                Assert.Equal(new[] { "Page two" }, (Queue<string>)TestEngine.Field(scene, "text"));
                TurnPages(game, 1);
                Assert.IsType<Level>(game.Current);
                Assert.Equal("cut.slv", GameState.fileName);
            }
        }

        [Fact]
        public void PauseMenuResumesTogglesOptionsAndGoesToTheMainMenu()
        {
            using (TestEngine game = new TestEngine("level1.slv"))
            {
                game.Tap(Keys.Enter);
                Assert.True(game.paused);
                // The player stays at x 50 while Right is held, since the paused level does not
                // move.
                game.Press(Keys.Right);
                game.Step(10);
                game.Release(Keys.Right);
                Assert.Equal(50, game.Player.dimensions.X);
                game.Tap(Keys.Down);
                game.Tap(Keys.Enter);
                Assert.True(game.pausedOptions);
                // The first options entry toggles sound, which also pauses the music.
                game.Tap(Keys.Enter);
                Assert.False(game.menu.sound);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                game.Tap(Keys.Down);
                game.Tap(Keys.Enter);
                Assert.True(game.graphics.IsFullScreen);
                // Two Up presses from the full-screen entry reach the entry that leaves options;
                // the next Enter then resumes play.
                game.Tap(Keys.Up);
                game.Tap(Keys.Up);
                game.Tap(Keys.Enter);
                Assert.False(game.pausedOptions);
                game.Tap(Keys.Enter);
                Assert.False(game.paused);
                // Pausing again and choosing the third pause entry goes to the main menu, which
                // also clears paused.
                game.Tap(Keys.Enter);
                game.Tap(Keys.Down);
                game.Tap(Keys.Down);
                game.Tap(Keys.Enter);
                Assert.False(game.inLevel);
                Assert.False(game.paused);
            }
        }

        [Fact]
        public void BackspaceReturnsToTheMenuAndEscapeExits()
        {
            using (TestEngine game = new TestEngine("level1.slv"))
            {
                game.Tap(Keys.Back);
                Assert.False(game.inLevel);
                Assert.False(game.Exited);
            }
            using (TestEngine game = new TestEngine("level1.slv"))
            {
                game.Tap(Keys.Escape);
                Assert.True(game.Exited);
            }
        }

        [Fact]
        public void AMissingLevelFileIsReplacedByBrokenAndAFailedLoadKeepsTheLastGoodName()
        {
            using (TestEngine game = new TestEngine("missing.slv"))
            {
                // The missing file still leaves the game in a level, one with 36 environment
                // blocks and no red blocks.
                Assert.True(game.inLevel);
                Assert.Equal(36, game.Level.PlayerRoom.EnvBlocks.Count);
                Assert.Empty(game.Level.PlayerRoom.RedBlocks);
            }
            // Written with a texture that does not exist, so loading it fails.
            Slv.Write("badart", 800, 600, 800, 600, "0.5", Slv.Player(50, 500),
                Slv.Obj("Block", 0, 575, Slv.Prop("Color", "Red"), Slv.Prop("Texture", "nothere.png")));
            using (TestEngine game = new TestEngine())
            {
                // Given without the .slv ending; after the failure the name stays on the level
                // loaded at start and the game stays out of a level.
                game.LoadLevel("badart");
                Assert.Equal("level1.slv", GameState.fileName);
                Assert.False(game.inLevel);
            }
        }

        [Fact]
        public void F2ShowsABlackScreenThenRestartsTheLevel()
        {
            using (TestEngine game = new TestEngine("level1.slv"))
            {
                game.Tap(Keys.Right, 20);
                Assert.True(game.Player.dimensions.X > 50);
                // F2 is held one frame; then LOAD_TIME - 1 frames show black while the player
                // keeps its place, and the next frame restores the level with the player back at
                // its start.
                game.Press(Keys.F2);
                game.Step();
                game.Release(Keys.F2);
                game.Step(LOAD_TIME - 1);
                Assert.Equal(System.Drawing.Color.FromArgb(0, 0, 0).ToArgb(), game.Pixel(400, 300).ToArgb());
                Assert.True(game.Player.dimensions.X > 50);
                game.Step();
                Assert.Equal(50, game.Player.dimensions.X);
                Assert.Equal(128, game.Pixel(400, 300).R);
            }
        }

        [Fact]
        public void F2AfterACutSceneRestartsThatLevel()
        {
            using (TestEngine game = new TestEngine())
            {
                // Puts the cut level first, so playing from the menu starts with its scene.
                game.levelProgressionList = new List<string> { CutLevel(), "level1.slv" };
                game.Step();
                game.Tap(Keys.Enter);
                TurnPages(game, 2);
                Assert.IsType<Level>(game.Current);
                // The restart goes back to the start of the level file, cut scene included.
                game.Tap(Keys.F2);
                game.Step(LOAD_TIME);
                Assert.Equal("cut.slv", GameState.fileName);
                Assert.IsType<CutScene>(game.Current);
            }
        }

        [Fact]
        public void HoldingKFadesInTheControlsPicture()
        {
            using (TestEngine game = new TestEngine("level1.slv"))
            {
                game.Step();
                // 128 is the red channel here with no overlay; holding K raises it within 10
                // frames and releasing K brings it back within 10.
                Assert.Equal(128, game.Pixel(400, 100).R);
                game.Press(Keys.K);
                game.Step(10);
                Assert.True(game.Pixel(400, 100).R > 160);
                game.Release(Keys.K);
                game.Step(10);
                Assert.Equal(128, game.Pixel(400, 100).R);
            }
        }
    }
}
