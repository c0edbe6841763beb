/*
 * Drives the level-select dialogs from the keyboard and checks what the game does with each
 * choice. Each test gives TestEngine.OnDialog the actions for the next modal Form before pressing
 * the key or making the call that opens it, because ShowDialog blocks until a button closes the
 * form. Inside the handler, the test clicks LoadDialogs' shared buttons or fills its boxes, then
 * presses OK or CANCEL. The asserts then read the engine's menu, its level flag,
 * GameState.fileName or the progression list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Color = System.Drawing.Color;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Spalva.Tests
{
    public class DialogTests
    {
        /// <summary>Picks a file in an open file dialog by typing its name and pressing Open.</summary>
        static void PickFile(Form dialog, string name)
        {
            Label label = TestEngine.Control<Label>(dialog, "File name:");
            // Of the dialog's combo boxes, the one whose top is nearest the File name label's top
            // is taken as the name box.
            TestEngine.All(dialog).OfType<ComboBox>().OrderBy(c => System.Math.Abs(c.Top - label.Top)).First().Text = name;
            // Ampersands are stripped first, since Windows Forms button text marks an access key
            // with one.
            TestEngine.All(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
        }

        static void Click(Form dialog, string text)
        {
            TestEngine.Control<Button>(dialog, text).PerformClick();
        }

        static TestEngine InLevelSelect()
        {
            TestEngine game = new TestEngine();
            game.Step();
            game.Turn("RedSelected");
            game.Tap(Keys.Enter);
            Assert.Equal("LevelSelect", game.Menu);
            return game;
        }

        [Fact]
        public void PickALevelOffersOnlyLevelsReachedAndPlaysTheChoice()
        {
            using (TestEngine game = new TestEngine())
            {
                game.Step();
                game.Tap(Keys.Enter);
                game.WalkOut();
                game.Tap(Keys.Back);
                game.Turn("RedSelected");
                game.Tap(Keys.Enter);
                string unreached = null;
                // Button 2 is the third level, which the colours checked later show as Gray;
                // unreached captures the dialog's Name right after clicking it, and button 1 then
                // picks level2.slv before OK closes the dialog.
                TestEngine.OnDialog(d =>
                {
                    LoadDialogs.allButtons[2].PerformClick();
                    unreached = d.Name;
                    LoadDialogs.allButtons[1].PerformClick();
                    Click(d, "OK");
                });
                game.Tap(Keys.Enter);
                // An empty Name shows that the click on the unreached level named no choice, while
                // OK after button 1 started the second level.
                Assert.Equal("", unreached);
                Assert.True(game.inLevel);
                Assert.Equal("level2.slv", GameState.fileName);

                // Back in the menu, Play plays the level picked, and the dialog still offers both levels.
                game.Tap(Keys.Back);
                game.Tap(Keys.Back);
                game.Turn("GreenSelected");
                game.Tap(Keys.Enter);
                Assert.Equal("level2.slv", GameState.fileName);
                game.Tap(Keys.Back);
                game.Turn("RedSelected");
                game.Tap(Keys.Enter);
                Color[] offered = null;
                TestEngine.OnDialog(d => { offered = LoadDialogs.allButtons.Select(b => b.BackColor).ToArray(); Click(d, "CANCEL"); });
                game.Tap(Keys.Enter);
                // Two DarkGreen buttons and one Gray one: both reached levels are still offered,
                // and the third stays closed.
                Assert.Equal(new[] { Color.DarkGreen, Color.DarkGreen, Color.Gray }, offered.Take(3));
                // CANCEL leaves the game in the menus.
                Assert.False(game.inLevel);
            }
        }

        [Fact]
        public void AKeyLetGoInsideThePickDialogIsNotHeldAfterIt()
        {
            using (TestEngine game = InLevelSelect())
            {
                // The progression starts with the level from LevelFlowTests.CutLevel, so picking
                // button 0 opens a CutScene, with level1.slv after it.
                game.levelProgressionList = new List<string> { LevelFlowTests.CutLevel(), "level1.slv" };
                TestEngine.OnDialog(d => { LoadDialogs.allButtons[0].PerformClick(); Click(d, "OK"); });
                // Enter opens the dialog and is let go inside it: its key-up never reaches the game window.
                game.Press(Keys.Enter);
                game.Step(30);
                CutScene scene = Assert.IsType<CutScene>(game.Current);
                // Both lines of the scene are still queued after thirty steps, so nothing has
                // advanced it, and the game is not paused.
                Assert.Equal(2, ((Queue<string>)TestEngine.Field(scene, "text")).Count);
                Assert.False(game.paused);
                game.Tap(Keys.Space);
                // One Space tap takes exactly one line off the queue.
                Assert.Single((Queue<string>)TestEngine.Field(scene, "text"));
            }
        }

        [Fact]
        public void EditTheProgressionKeepsTheSlvNamesInOrderAndPlaysTheFirst()
        {
            // InGamesFolder places these two files in the games folder; being the outer using, it
            // is disposed after the engine.
            using (TestEngine.InGamesFolder("picked.slv", "level1.slv"))
            using (TestEngine game = InLevelSelect())
            {
                game.Turn("BlueSelected");
                TestEngine.OnDialog(d =>
                {
                    // Boxes 0 to 4 get these names and boxes 5 to 9 are emptied, so notes.txt and
                    // two blanks sit among the .slv names.
                    string[] names = { "level2.slv", "notes.txt", "", "", "level1.slv" };
                    for (int i = 0; i < 10; i++) LoadDialogs.allBoxes[i].Text = i < names.Length ? names[i] : "";
                    // The file dialog's handler is registered before button 2 is clicked, since
                    // the click opens that dialog modally and returns only once it closes.
                    TestEngine.OnDialog(f => PickFile(f, "picked.slv"));
                    LoadDialogs.allButtons[2].PerformClick();
                    Click(d, "OK");
                });
                game.Tap(Keys.Enter);
                // notes.txt and the blank boxes are left out, and picked.slv, chosen through
                // button 2, sits between the names from box 0 and box 4, keeping box order.
                Assert.Equal(new[] { "level2.slv", "picked.slv", "level1.slv" }, game.levelProgressionList);
                Assert.True(game.inLevel);
                // The first name in the new progression is the level that gets played.
                Assert.Equal("level2.slv", GameState.fileName);
            }
        }

        [Fact]
        public void LoadOneLevelFileFromTheGamesFolder()
        {
            using (TestEngine.InGamesFolder("picked.slv", "level2.slv"))
            using (TestEngine game = InLevelSelect())
            {
                game.Turn("GreenSelected");
                string title = null;
                // The title is read before PickFile closes the dialog.
                TestEngine.OnDialog(d => { title = d.Text; PickFile(d, "picked.slv"); });
                game.Tap(Keys.Enter);
                Assert.Equal("Select a Level to Load", title);
                Assert.True(game.inLevel);
                Assert.Equal("picked.slv", GameState.fileName);
            }
        }

        [Fact]
        public void PlayGameChoiceButtonsCloseTheDialogAndNameTheChoice()
        {
            using (TestEngine game = new TestEngine())
            {
                // Each tuple holds a button's text, the DialogResult that button must close the
                // dialog with, and the Name it must leave.
                foreach (var choice in new[] { ("START OVER", DialogResult.OK, "Start Over"), ("CONTINUE", DialogResult.OK, "Continue"), ("CANCEL", DialogResult.Cancel, "") })
                {
                    // A fresh dialog is made each round, so no Name from an earlier choice carries
                    // over.
                    Form dialog = LoadDialogs.PlayGameChoice(game);
                    Assert.Equal("Where to begin?", dialog.Text);
                    // This is registered before ShowDialog, which blocks until the clicked button
                    // closes the dialog.
                    TestEngine.OnDialog(d => Click(d, choice.Item1));
                    Assert.Equal(choice.Item2, dialog.ShowDialog());
                    Assert.Equal(choice.Item3, dialog.Name);
                }
            }
        }
    }
}
