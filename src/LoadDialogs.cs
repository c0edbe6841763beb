/*
 * Builds the WinForms dialogs used to load, reorder and choose levels, and handles their button
 * clicks. LoadMultipleLevels and SelectALevel each add ten rows of controls to the three static
 * lists. The click handlers find the clicked row by the button's index in allButtons, then reach
 * that row's box or labels at the same or a doubled index. Because the lists are static and
 * shared, those indexes match only when the lists were empty before a dialog was built;
 * cancel_Click empties them. Handlers report back through the parent form: setting DialogResult
 * ends a modal ShowDialog, and Name carries the chosen row index or the start choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
namespace Spalva
{
    /// <summary>
    /// This class creates the various dialog boxes used throughout the menus in Gamut.
    /// </summary>
    public class LoadDialogs
    {
        /// <summary>
        /// Lists of the controls in the various dialog boxes.
        /// </summary>
        public static List<Label> allTexts = new List<Label>();
        /// <summary>
        /// Row i of a dialog is found by position. In LoadMultipleLevels, allButtons[i] pairs with
        /// allBoxes[i] and allTexts[i]. In SelectALevel, allButtons[i] pairs with allTexts[2*i] and
        /// allTexts[2*i+1], because each row adds two labels there.
        /// </summary>
        public static List<TextBox> allBoxes = new List<TextBox>();
        public static List<Button> allButtons = new List<Button>();

        /// <summary>
        /// Empties all three shared lists so the next dialog's rows start at index 0 again.
        /// </summary>
        public static void ClearItAll()
        {
            allTexts.Clear();
            allBoxes.Clear();
            allButtons.Clear();
        }

        /// <summary>
        /// The dialog for loading a single level.
        /// </summary>
        public static OpenFileDialog LoadSingleLevel()
        {
            // Returns a configured but unshown dialog, which the caller must show and dispose.
            // Multiselect is off, so FileName and SafeFileName refer to a single file.
            OpenFileDialog fileDialog = new OpenFileDialog();
                        // With AddExtension false, a typed name without an extension gets no
                        // DefaultExt appended, so tempLoad_Click adds ".slv" itself.
                        fileDialog.AddExtension = false;
                        fileDialog.CheckFileExists = true;
                        fileDialog.CheckPathExists = true;
                        fileDialog.DefaultExt = "slv";
                        fileDialog.InitialDirectory = Application.StartupPath;
                        fileDialog.Multiselect = false;
                        fileDialog.Title = "Select a Level to Load";
                        fileDialog.ValidateNames = true;
                        return fileDialog;
        }

        /// <summary>
        /// A dialog for loading a series of multiple levels.
        /// </summary>
        public static Form LoadMultipleLevels(Engine engine)
        {
            // Shows one row per level slot, each with a file name box and a Load button. Boxes are
            // prefilled from engine.levelProgressionList, so the user can edit the order by
            // retyping or reloading names.
            Form loadOrderWin = new Form();
            loadOrderWin.Size = new Size(390, 510);
            loadOrderWin.AutoSizeMode = AutoSizeMode.GrowOnly;
            loadOrderWin.Text = "Edit Level Progression Order";
            loadOrderWin.FormBorderStyle = FormBorderStyle.Fixed3D;
            //warning label:
            Label warning = new Label();
            warning.Size = new Size(380, 35);
            warning.Text = "WARNING: Changing the order of the level progression will cause you to lose "
                + "saved progress (green levels).";
            warning.Location = new Point(0, 5);
            loadOrderWin.Controls.Add(warning);


            //have to duplicate this all, as the controls cannot be the same from dialog to dialog.
            //duplicated labels
            for (int i = 0; i < 10; i++)
            {
                Label level = new Label();
                level.Size = new Size(60, 23);
                level.Text = " Level " + (i + 1);
                // Rows are spaced 35 pixels apart starting at y = 50, so the tenth row (i = 9)
                // sits at y = 365, just above the OK and CANCEL buttons at y = 400.
                level.Location = new Point(0, 35 * i + 50);
                // levelTracker counts reached levels, so a value of 3 colors Level 1 to Level 3
                // dark green, marking the saved progress the warning refers to.
                if (engine.menu.levelTracker > i)
                {
                    level.ForeColor = Color.DarkGreen;
                }
                allTexts.Add(level);
                //duplicated textboxes
                TextBox fileBox = new TextBox();
                fileBox.Size = new Size(240, 20);
                // The progression list may hold fewer than ten entries; rows beyond its count keep
                // an empty box, and their Load button stays uncolored.
                if (i < engine.levelProgressionList.Count)
                {
                    fileBox.Text = engine.levelProgressionList[i];
                }
                fileBox.Location = new Point(60, 35 * i + 50);
                allBoxes.Add(fileBox);
                //duplicated buttons
                Button tempLoadButton = new Button();
                tempLoadButton.Size = new Size(80, 23);
                tempLoadButton.Text = "  Load";
                tempLoadButton.Location = new Point(300, 35 * i + 50);
                // Every Load button shares one handler, which tells them apart by the button's
                // position in allButtons.
                tempLoadButton.Click += new System.EventHandler(tempLoad_Click);
                if (i < engine.levelProgressionList.Count)
                {
                    tempLoadButton.BackColor = Color.Green;
                }
                allButtons.Add(tempLoadButton);
                //add em
                loadOrderWin.Controls.Add(level);
                loadOrderWin.Controls.Add(fileBox);
                loadOrderWin.Controls.Add(tempLoadButton);
            }
            //OK and CANCEL buttons
            Button ok = new Button();
            ok.Text = "OK";
            ok.Size = new Size(180, 60);
            ok.Location = new Point(5, 400);
            ok.Click += new System.EventHandler(ok_Click);
            loadOrderWin.Controls.Add(ok);
            Button cancel = new Button();
            cancel.Text = "CANCEL";
            cancel.Size = new Size(180, 60);
            cancel.Location = new Point(195, 400);
            cancel.Click += new System.EventHandler(cancel_Click);
            loadOrderWin.Controls.Add(cancel);

            return loadOrderWin;
        }

        /// <summary>
        /// A dialog for loading a level via level progression to choose a level to play.
        /// </summary>
        public static Form SelectALevel(Engine engine)
        {
            // A read-only version of the progression list: file names are labels rather than
            // boxes. Only rows below levelTracker are enabled for selection, and they are marked
            // by color rather than by the Enabled property.
            Form loadOrderWin = new Form();
            loadOrderWin.Size = new Size(390, 510);
            loadOrderWin.AutoSizeMode = AutoSizeMode.GrowOnly;
            loadOrderWin.Text = "Edit Level Progression Order";
            loadOrderWin.FormBorderStyle = FormBorderStyle.Fixed3D;
            //warning label:
            Label warning = new Label();
            warning.Size = new Size(380, 35);
            warning.Text = "Only levels previously reached may be selected. Green text indicates an accessible level.";
            warning.Location = new Point(0, 10);
            loadOrderWin.Controls.Add(warning);
            //have to duplicate this all, as the controls cannot be the same from dialog to dialog.
            //duplicated labels
            for (int i = 0; i < 10; i++)
            {
                Label level = new Label();
                level.Size = new Size(60, 23);
                level.Text = " Level " + (i + 1);
                level.Location = new Point(0, 35 * i + 50);
                if (engine.menu.levelTracker > i)
                {
                    level.ForeColor = Color.DarkGreen;
                }
                else
                {
                    level.ForeColor = Color.Gray;
                }
                allTexts.Add(level);
                //duplicated textboxes
                Label fileBox = new Label();
                // The file name is a Label rather than a TextBox, so it goes into allTexts. That
                // gives two labels per row and sets the 2*i indexing used in selectLoad_Click.
                fileBox.Size = new Size(240, 20);
                if (i < engine.levelProgressionList.Count)
                {
                    fileBox.Text = engine.levelProgressionList[i];
                }
                if (engine.menu.levelTracker > i)
                {
                    fileBox.ForeColor = Color.DarkGreen;
                }
                else
                {
                    fileBox.ForeColor = Color.Gray;
                }
                fileBox.Location = new Point(60, 35 * i + 50);
                allTexts.Add(fileBox);
                //duplicated buttons
                Button selectButton = new Button();
                selectButton.Size = new Size(80, 23);
                selectButton.Text = "SELECT";
                selectButton.Location = new Point(300, 35 * i + 50);
                // selectLoad_Click treats a Gray button as unreachable and ignores clicks on it,
                // so this color doubles as the lock state.
                if (engine.menu.levelTracker > i)
                {
                    selectButton.BackColor = Color.DarkGreen;
                }
                else
                {
                    selectButton.BackColor = Color.Gray;
                }

                selectButton.Click += new System.EventHandler(selectLoad_Click);
                allButtons.Add(selectButton);

                //add em
                loadOrderWin.Controls.Add(level);
                loadOrderWin.Controls.Add(fileBox);
                loadOrderWin.Controls.Add(selectButton);
            }
            //OK and CANCEL buttons
            Button ok = new Button();
            ok.Text = "OK";
            ok.Size = new Size(180, 60);
            ok.Location = new Point(5, 400);
            ok.Click += new System.EventHandler(ok_Click);
            loadOrderWin.Controls.Add(ok);
            Button cancel = new Button();
            cancel.Text = "CANCEL";
            cancel.Size = new Size(180, 60);
            cancel.Location = new Point(195, 400);
            cancel.Click += new System.EventHandler(cancel_Click);
            loadOrderWin.Controls.Add(cancel);

            return loadOrderWin;
        }

        /// <summary>
        /// A dialog for deciding whether a new play session game will continue from level tracker level or begin at beginning (and cause
        /// the loss of level progress).
        /// </summary>
        public static Form PlayGameChoice(Engine engine)
        {
            // Asks whether play resumes from the tracked level or restarts. The choice is returned
            // through the form's Name, set by start_Click or cont_Click, and CANCEL leaves Name
            // unset.
            Form loadOrderWin = new Form();
            loadOrderWin.Size = new Size(340, 160);
            loadOrderWin.AutoSizeMode = AutoSizeMode.GrowOnly;
            loadOrderWin.Text = "Where to begin?";
            loadOrderWin.FormBorderStyle = FormBorderStyle.Fixed3D;
            //warning label:
            Label warning = new Label();
            warning.Size = new Size(340, 35);
            warning.Text = "WARNING: Choosing to start from the beginning will cause you to lose "
               + "saved progress. Careful!";
            warning.Location = new Point(0, 10);
            loadOrderWin.Controls.Add(warning);
            //OK, RESTART, and CANCEL buttons
            Button start = new Button();
            start.Text = "START OVER";
            start.Size = new Size(100, 60);
            start.Location = new Point(5, 50);
            start.Click += new System.EventHandler(start_Click);
            loadOrderWin.Controls.Add(start);
            Button cont = new Button();
            cont.Text = "CONTINUE";
            cont.Size = new Size(100, 60);
            cont.Location = new Point(115, 50);
            cont.Click += new System.EventHandler(cont_Click);
            loadOrderWin.Controls.Add(cont);
            Button cancel = new Button();
            cancel.Text = "CANCEL";
            cancel.Size = new Size(100, 60);
            cancel.Location = new Point(225, 50);
            cancel.Click += new System.EventHandler(cancel_Click);
            loadOrderWin.Controls.Add(cancel);

            return loadOrderWin;
        }

        /// <summary>
        /// Lets the user pick a level file from the startup folder and puts its name in the box beside the clicked button.
        /// </summary>
        private static void tempLoad_Click(object sender, EventArgs e)
        {
            // The dialog opens in the startup folder because LoadSingleLevel sets it as
            // InitialDirectory.
            OpenFileDialog fileDialog = LoadDialogs.LoadSingleLevel();
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                // Accepts only files directly inside the startup folder. For "C:\Game\a.slv" with
                // SafeFileName "a.slv", LastIndexOf gives 8, and Substring(0, 7) yields "C:\Game",
                // which must equal InitialDirectory. Files picked from a subfolder or another
                // folder are silently ignored.
                if(fileDialog.FileName.Substring(0, fileDialog.FileName.LastIndexOf(fileDialog.SafeFileName)-1).Equals(fileDialog.InitialDirectory))
                {
                for (int i = 0; i < allButtons.Count; i++)
                {
                    // Controls are compared by reference, so the handler finds the clicked
                    // button's row index in the shared list.
                    if (allButtons[i] == sender)
                    {
                        // Only the bare file name is stored, never the path, which is why the
                        // folder check above is needed. The test is a substring match, so
                        // "x.slv.bak" is kept as is.
                        if (fileDialog.SafeFileName.Contains(@".slv"))
                            allBoxes[i].Text = fileDialog.SafeFileName;
                        else
                            allBoxes[i].Text = fileDialog.SafeFileName + ".slv";

                        // Once any slot changes, every green highlight is reset to the default
                        // color, so the dialog no longer shows earlier progress as reached.
                        for (int j = 0; j < allButtons.Count; j++)
                        {
                            allButtons[j].BackColor = Color.Empty;
                        }
                        for (int k = 0; k < allBoxes.Count; k++)
                        {
                            allBoxes[k].ForeColor = Color.Empty;
                        }
                        for (int l = 0; l < allTexts.Count; l++)
                        {
                            allTexts[l].ForeColor = Color.Empty;
                        }
                    }
                }
            }
        }
            // Runs whether or not a file was chosen, releasing the dialog created by
            // LoadSingleLevel.
            fileDialog.Dispose();
        }
        /// <summary>
        /// Sets only DialogResult and leaves the shared lists filled, because the caller may still
        /// read the boxes after the dialog closes.
        /// </summary>
        private static void ok_Click(object sender, EventArgs e)
        {
            ((Form)((Button)sender).Parent).DialogResult = DialogResult.OK;
            
        }
        private static void cancel_Click(object sender, EventArgs e)
        {
            ((Form)((Button)sender).Parent).DialogResult = DialogResult.Cancel;
            // Clearing here, after DialogResult is set, drops this dialog's controls from the
            // lists, so a later dialog's rows start at index 0.
            ClearItAll();
        }

        /// <summary>
        /// Marks one reachable row as chosen and stores its zero-based index as a string in the
        /// form's Name.
        /// </summary>
        private static void selectLoad_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < allButtons.Count; i++)
            {
                // Gray marks a level beyond levelTracker; clicking it changes nothing, so Name
                // stays as it was.
                if (allButtons[i] == sender && allButtons[i].BackColor != Color.Gray)
                {
                    ((Form)((Button)sender).Parent).Name = "" + i;
                    ((Button)sender).BackColor = Color.Blue;
                    // The row's level label and file name label sit at 2*i and 2*i+1. For example,
                    // row 3 uses allTexts[6] and allTexts[7].
                    allTexts[2 * i].ForeColor = Color.Blue;
                    allTexts[2 * i + 1].ForeColor = Color.Blue;
                    // A previously chosen row is shown in Green, not its original DarkGreen, which
                    // is still not Gray and so stays selectable.
                    for (int j = 0; j < allButtons.Count; j++)
                    {
                        if (j != i && allButtons[j].BackColor == Color.Blue)
                        {
                            allButtons[j].BackColor = Color.Green;
                        }
                    }
                    for (int j = 0; j < allTexts.Count; j++)
                    {
                        if (j != 2 * i && j != 2 * i + 1 && allTexts[j].ForeColor == Color.Blue)
                        {
                            allTexts[j].ForeColor = Color.Green;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Name holds "Start Over" and DialogResult OK, so the caller can tell this from CONTINUE,
        /// which also returns OK.
        /// </summary>
        private static void start_Click(object sender, EventArgs e)
        {
            ((Form)((Button)sender).Parent).Name = "Start Over";
            ((Form)((Button)sender).Parent).DialogResult = DialogResult.OK;

        }

        /// <summary>
        /// Same as start_Click, but sets Name to "Continue".
        /// </summary>
        private static void cont_Click(object sender, EventArgs e)
        {
            ((Form)((Button)sender).Parent).Name = "Continue";
            ((Form)((Button)sender).Parent).DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Keeps the order of levels but drops empty entries and any entry without ".slv" in it.
        /// For example, ["a.slv", "", "b.txt"] gives ["a.slv"], and an all-empty input gives an
        /// empty list.
        /// </summary>
        public static List<string> multiLoad(List<string> progression, List<string> levels)
        {
            List<string> toLoad = new List<string>();
            bool fit;
            foreach (string level in levels)
            {
                fit = true;
                if (!level.Equals(""))
                {
                    // A substring test, so a name with ".slv" anywhere in it passes, not only at
                    // the end.
                    if (!level.Contains(@".slv"))
                        fit = false;
                    if(fit)
                    toLoad.Add(level);
                }
            }
            return toLoad;
        }
    }
}
