/*
 * Runs the front-end menus as a carousel of four colored balls that orbit the window's center,
 * each carrying a label texture. Update turns the orbit while an arrow key is held, halts it when
 * a ball reaches the center in front, and stores that ball in selectionMarker. On a fresh Enter
 * press it acts on that ball according to currentMenu: it switches menus, toggles sound,
 * resolution or fullscreen, opens WinForms level dialogs, or hands a level to the Engine. Draw
 * only reads the positions, bob heights and sizes that Update computed, so Update must run first
 * in each frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Windows.Forms;
using Form = System.Windows.Forms.Form;
using Keys = Microsoft.Xna.Framework.Input.Keys;


namespace Spalva
{
    public class MenuSystem
    {

        /// <summary>
        /// Picks which resolution label the Options menu shows. It is set only by the resolution
        /// toggle, so it starts false whatever the actual back buffer size is.
        /// </summary>
        private bool higherRes;
        /// <summary>
        /// Direction flags used as they stand: Right sets goingLeft and Left sets goingRight, and
        /// exactly one of them is true after any arrow key.
        /// </summary>
        private bool goingRight = false; 
        /// <summary>
        /// 1-based index into the Engine's levelProgressionList, read when Play is chosen.
        /// </summary>
        public int levelTracker = 1;
        /// <summary>
        /// The previous frame's time value, kept so Update can compute the milliseconds since the
        /// last frame.
        /// </summary>
        private int fakeTime;
        /// <summary>
        /// Orbit phase in milliseconds: it grows while goingLeft, shrinks while goingRight, and
        /// every 1500 units make one full turn.
        /// </summary>
        private int myTime;
        /// <summary>
        /// Whether each ball is in the near half of the orbit. Green starts true because at myTime
        /// 0 it sits at the right extreme, where the starting goingLeft direction makes it front.
        /// </summary>
        private bool greenFront = true; 
        private bool redFront;   
        private bool blueFront; 
        private bool blackFront;
        /// <summary>
        /// Holds one of four strings that must match the case labels in the Enter handling. It
        /// starts on green, the Play ball in the main menu.
        /// </summary>
        private string selectionMarker = "GreenSelected";
        /// <summary>
        /// When false, Update ignores every key, and starting a level from the Play ball clears it.
        /// </summary>
        public bool keysEnabled = true;
        /// <summary>
        /// Horizontal centers of the balls, each within 200 px of ballX.
        /// </summary>
        private double redPos;      
        private double greenPos;
        private double bluePos;      
        private double blackPos;

        /// <summary>
        /// Detects the edge of an Enter press so a held key fires only once. It starts true, so an
        /// Enter already held when the menu appears is ignored.
        /// </summary>
        public bool justEntered = true; 
       
        /// <summary>
        /// Starts true, so the carousel turns by itself from the first frame until a ball reaches
        /// the center in front.
        /// </summary>
        private bool goingLeft = true;
        /// <summary>
        /// Recomputed every Update; while true, myTime does not advance.
        /// </summary>
        private bool stopped = true; 
        private int lookedForPos;
        /// <summary>
        /// Vertical centers, bobbing 50 px around ballY.
        /// </summary>
        private double redVert;       
        private double greenVert;
        private double blueVert;       
        private double blackVert; 
       
        /// <summary>
        /// Drawn width and height in pixels. Front balls range from 165 to 400 and back balls from
        /// 65 to 157, so sizes also decide draw order.
        /// </summary>
        private int redSize;          
        private int greenSize;
        private int blueSize;         
        private int blackSize;
        /// <summary>
        /// One of "Main", "Options" or "LevelSelect". Update and Draw both compare against these
        /// exact strings.
        /// </summary>
        private string currentMenu = "Main";

        /// <summary>
        /// Center of the carousel, 75 px below the middle of the window.
        /// </summary>
        private double ballY;
        private double ballX;

        /// <summary>
        /// Starts false. Each toggle pauses or resumes the MediaPlayer and picks the sound label
        /// texture.
        /// </summary>
        public bool sound;
        private Engine myEngine;

        private Texture2D mainBg;
        private Texture2D optionBg;
        private Texture2D levelBg;

        private Texture2D playTex;
        private Texture2D optionTex;
        private Texture2D levelTex;
        private Texture2D quitTex;
        private Texture2D backTex;

        private Texture2D redBall;
        private Texture2D greenBall;
        private Texture2D blueBall;
        private Texture2D blackBall;

        private Texture2D fullscreenTex;
        private Texture2D soundOnTex;
        private Texture2D soundOffTex;
        private Texture2D keymapTex;

        private Texture2D highRes;
        private Texture2D lowRes;

        private Texture2D listTex;
        private Texture2D editorTex;
        private Texture2D loadTex;
        private Texture2D logoTex;
       
        private ContentManager Content;
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;



        /// <summary>
        /// Loads every menu texture once up front. The three background fields share one image, so
        /// the menus differ only by their ball labels.
        /// </summary>
        public MenuSystem(Engine engine, ContentManager content, GraphicsDeviceManager graphics)
        {
            myEngine = engine;
            this.graphics = graphics; 
            Content = content;
            spriteBatch = new SpriteBatch(myEngine.GraphicsDevice); 
            
            // Initial carousel center; Update recomputes it every frame.
            ballY = myEngine.Window.ClientBounds.Height / 2 + 75;
            ballX = myEngine.Window.ClientBounds.Width / 2;

            mainBg = Content.Load<Texture2D>("images\\envBlocks");
            optionBg = Content.Load<Texture2D>("images\\envBlocks");
            levelBg = Content.Load<Texture2D>("images\\envBlocks");

            playTex = Content.Load<Texture2D>("images\\Play");
            optionTex = Content.Load<Texture2D>("images\\Options");
            levelTex = Content.Load<Texture2D>("images\\LevelSelect");
            quitTex = Content.Load<Texture2D>("images\\Quit");
            backTex = Content.Load<Texture2D>("images\\Back");

            redBall = Content.Load<Texture2D>("images\\red");
            greenBall = Content.Load<Texture2D>("images\\green");
            blueBall = Content.Load<Texture2D>("images\\blue");
            blackBall = Content.Load<Texture2D>("images\\black");

            fullscreenTex = Content.Load<Texture2D>("images\\FullScreen");
            soundOnTex = Content.Load<Texture2D>("images\\SoundOn");
            soundOffTex = Content.Load<Texture2D>("images\\SoundOff");
            keymapTex = Content.Load<Texture2D>("images\\Keymap");

            highRes = Content.Load<Texture2D>("images\\HighRes");
            lowRes = Content.Load<Texture2D>("images\\LowRes");

            listTex = Content.Load<Texture2D>("images\\LevelList");
            loadTex = Content.Load<Texture2D>("images\\LoadLevel");
            editorTex = Content.Load<Texture2D>("images\\PickALevel");
            logoTex = Content.Load<Texture2D>("images\\Gamut");

        }

        /// <summary>
        /// Advances the carousel by the real time since the last frame, then handles Enter and
        /// Backspace against the current menu. Per-frame state it relies on: fakeTime, myTime, the
        /// front flags and justEntered.
        /// </summary>
        public void Update(GameTime gt)
        {
            KeyboardState keyState = Keyboard.GetState();

            // Recomputed each frame so that a resolution or fullscreen change re-centers the
            // carousel.
            ballY = myEngine.Window.ClientBounds.Height / 2 + 75;
            ballX = myEngine.Window.ClientBounds.Width / 2;

            // Cleared first so the carousel turns unless a ball is found centered below.
            stopped = false; 
           

            // First pass, using the positions and sizes left from the previous frame. A ball
            // within 10 px of the center halts the turn only if it is larger than the ball
            // opposite it on the orbit (red against blue, green against black), so only the front
            // ball of a centered pair is picked.
            if (Math.Abs(redPos - ballX) < 10 && redSize > blueSize)
            {
                stopped = true;
                selectionMarker = "RedSelected"; 
            }

            if (Math.Abs(greenPos - ballX) < 10 && greenSize > blackSize)
            {
                stopped = true;
                selectionMarker = "GreenSelected"; 
            }

            if (Math.Abs(bluePos - ballX) < 10 && blueSize > redSize)
            {
                stopped = true;
                selectionMarker = "BlueSelected"; 
            }

            if (Math.Abs(blackPos - ballX) < 10 && blackSize > greenSize)
            {
                stopped = true;
                selectionMarker = "BlackSelected"; 
            }

            //Fake Time
            int time = gt.TotalGameTime.Milliseconds + (1000 * gt.TotalGameTime.Seconds);
            // time joins the Seconds and Milliseconds components of TotalGameTime, so it runs from
            // 0 to 59999. dTime is the change since the last Update.
            int dTime = time - fakeTime;
            fakeTime = time;

            // A held arrow key clears stopped after the check above, so the carousel keeps turning
            // past a centered ball until the key is released.
            if (keyState.IsKeyDown(Keys.Right) && keysEnabled)
            {
                goingLeft = true;
                goingRight = false;
                stopped = false;
            }

            if (keyState.IsKeyDown(Keys.Left) && keysEnabled)
            {
                goingRight = true;
                goingLeft = false;
                stopped = false; 
            }

            // Only the time since the last frame is added, so the orbit speed does not depend on
            // frame rate.
            if (goingLeft && !stopped)
            {
                myTime = myTime + dTime; 
            }

            if (goingRight && !stopped)
            {
                myTime = myTime - dTime;
            }

            // One full orbit every 1500 units of myTime, with a radius of 200 px.
            float period = 1500f;

            //Position
            redPos = ballX + 200 * Math.Sin(((myTime / period) * 2f * Math.PI));
            // Phases are 0, +π/2, π and −π/2, so red and blue sit opposite each other, as do green
            // and black. At myTime 0, red and blue are both at ballX, green is at ballX+200 and
            // black is at ballX−200.
            greenPos = ballX + 200 * Math.Sin(((myTime / period) * 2f * Math.PI) + (Math.PI / 2));
            bluePos = ballX + 200 * Math.Sin(((myTime / period) * 2f * Math.PI) + (Math.PI));
            blackPos = ballX + 200 * Math.Sin(((myTime / period) * 2f * Math.PI) - (Math.PI / 2));

            // The bob uses real time, not myTime, so the balls keep bobbing while the carousel is
            // stopped. One bob cycle takes 3000 ms.
            float bobPeriod = 3000f;

            //Vert Positions
            redVert = ballY + 50 * Math.Sin(((time / bobPeriod) * 2f * Math.PI) + (Math.PI / 2));
            // sin(x−π) equals sin(x+π), so green and black bob together, and red and blue share
            // the +π/2 phase.
            greenVert = ballY + 50 * Math.Sin(((time / bobPeriod) * 2f * Math.PI) - (Math.PI));
            blueVert = ballY + 50 * Math.Sin(((time / bobPeriod) * 2f * Math.PI) + (Math.PI / 2));
            blackVert = ballY + 50 * Math.Sin(((time / bobPeriod) * 2f * Math.PI) + (Math.PI));

            // Just under the 200 px radius, so a ball crosses this line only near the left or
            // right extreme of its swing, which is where it moves between the near and far halves
            // of the orbit.
            int centerZ = 199;

            // The front flag changes only at the extremes and holds in between. With myTime
            // growing, a ball at the right extreme becomes front and one at the left extreme
            // becomes back; with myTime shrinking the two are swapped.
            if (redPos > ballX + centerZ)
            {
                if (goingRight)
                {
                    redFront = false; 
                }

                else
                {
                    redFront = true; 
                }
            }

            if (redPos < ballX - centerZ)
            {
                if (goingRight)
                {
                    redFront = true;
                }

                else
                {
                    redFront = false;
                }
            }

            if (greenPos > ballX + centerZ)
            {
                if (goingRight)
                {
                    greenFront = false;
                }

                else
                {
                    greenFront = true;
                }
            }

            if (greenPos < ballX - centerZ)
            {
                if (goingRight)
                {
                    greenFront = true;
                }

                else
                {
                    greenFront = false;
                }
            }

            if (bluePos > ballX + centerZ)
            {
                if (goingRight)
                {
                    blueFront = false;
                }

                else
                {
                    blueFront = true;
                }
            }

            if (bluePos < ballX - centerZ)
            {
                if (goingRight)
                {
                    blueFront = true;
                }

                else
                {
                    blueFront = false;
                }
            }

            if (blackPos > ballX + centerZ)
            {
                if (goingRight)
                {
                    blackFront = false;
                }

                else
                {
                    blackFront = true;
                }
            }

            if (blackPos < ballX - centerZ)
            {
                if (goingRight)
                {
                    blackFront = true;
                }

                else
                {
                    blackFront = false;
                }
            }


            //Sizes
            redSize = (int)Math.Min(300 / Math.Abs((redPos - ballX) / 110), 400);
            // The size on the line above is min(33000/|d|, 400), where d is the distance from
            // ballX. So d=200 gives 165, d=100 gives 330, and d=0 divides by zero to infinity,
            // which the cap turns into 400. A back ball uses 26000/size instead: 400 becomes 65,
            // and 165 becomes 157.
            if (redFront == false)
            {
                redSize = Math.Max(1, 26000 / redSize);
            }

            greenSize = (int)Math.Min(300 / Math.Abs((greenPos - ballX) / 110), 400);
            if (greenFront == false)
            {
                greenSize = Math.Max(1, 26000 / greenSize);
            }

            blueSize = (int)Math.Min(300 / Math.Abs((bluePos - ballX) / 110), 400);
            if (blueFront == false)
            {
                blueSize = Math.Max(1, 26000 / blueSize);
            }

            blackSize = (int)Math.Min(300 / Math.Abs((blackPos - ballX) / 110), 400);
            if (blackFront == false)
            {
                blackSize = Math.Max(1, 26000 / blackSize);
            }

            // Second pass, on this frame's new positions and sizes. It only refreshes the marker,
            // and the stop decision is left for the next frame. Example: at myTime 375 green is
            // centered in front at 400 and black is centered behind at 65, so green is selected.
            if (Math.Abs(redPos - ballX) < 10 && redSize > blueSize)
            {
                selectionMarker = "RedSelected";
            }

            if (Math.Abs(greenPos - ballX) < 10 && greenSize > blackSize)
            {
                selectionMarker = "GreenSelected";
            }

            if (Math.Abs(bluePos - ballX) < 10 && blueSize > redSize)
            {
                selectionMarker = "BlueSelected";
            }

            if (Math.Abs(blackPos - ballX) < 10 && blackSize > greenSize)
            {
                selectionMarker = "BlackSelected";
            }



            //Menu CODE

            if (keyState.IsKeyDown(Keys.Enter) && !justEntered && keysEnabled)
            {

                // Reached only on the first frame of an Enter press, because justEntered is still
                // false from the previous frame.
                if (currentMenu.Equals("Main"))
                {
                    switch (selectionMarker)
                    {
                        case "RedSelected":
                            // Setting justEntered here as well keeps the same press from also
                            // acting on the newly opened menu.
                            currentMenu = "LevelSelect";
                            justEntered = true;
                            lookedForPos = 0;
                            break;

                        case "BlueSelected":
                            currentMenu = "Options";
                            lookedForPos = 0;
                            break;

                        case "GreenSelected":
                            keysEnabled = false;
                            // levelIndex points one past the level being loaded, wrapping with the
                            // list count. With levelTracker 1 and 5 entries, levelIndex becomes 1
                            // and entry 0 is loaded, with its last four characters removed.
                            myEngine.levelIndex = levelTracker % myEngine.levelProgressionList.Count;
                            myEngine.LoadLevel(myEngine.levelProgressionList[levelTracker - 1].
                                Substring(0, myEngine.levelProgressionList[levelTracker - 1].Length - 4));
                            // The Enter that starts play is not also a pause; Engine clears
                            // wasDown when Enter is let go.
                            myEngine.wasDown = true;
                            lookedForPos = 0;
                            break;

                        case "BlackSelected":
                            // Asks the Engine to close the game.
                            myEngine.Exit();
                            lookedForPos = 0;
                            break;
                    }

                }

                else if (currentMenu.Equals("Options"))
                {

                    switch (selectionMarker)
                    {
                        case "RedSelected":
                            // The music is paused or resumed first, then the flag is flipped, so
                            // the flag always names the state just set.
                            if (sound)
                            {
                                MediaPlayer.Pause();
                            }

                            else
                            {
                                MediaPlayer.Resume();
                            }

                            sound = !sound;
                            break;

                        case "BlueSelected":

                            // Only an exact width of 800 moves to 1024x768; any other width goes
                            // back to 800x600.
                            if (graphics.PreferredBackBufferWidth == 800)
                            {
                                graphics.PreferredBackBufferWidth = 1024;
                                graphics.PreferredBackBufferHeight = 768; 
                                higherRes = true; 
                            }

                            else
                            {
                                graphics.PreferredBackBufferWidth = 800;
                                graphics.PreferredBackBufferHeight = 600;
                                higherRes = false; 
                            }

                            // Sends the new preferred size to the graphics device.
                            graphics.ApplyChanges(); 
                            lookedForPos = 0;
                            break;

                        case "GreenSelected":
                            // Fullscreen is toggled directly; the carousel recenters itself on the
                            // next Update.
                            graphics.IsFullScreen = !graphics.IsFullScreen;
                            graphics.ApplyChanges();
                            lookedForPos = 0;
                            break;

                        case "BlackSelected":
                            currentMenu = "Main";
                            break;
                    }
                }

                else if (currentMenu.Equals("LevelSelect"))
                {
                    // The fullscreen state is captured before the dialog, because the WinForms
                    // dialog is shown in a window. Fullscreen is left for the dialog and restored
                    // afterwards.
                    bool fullScreened = graphics.IsFullScreen;

                    switch (selectionMarker)
                    {
                        case "RedSelected":
                            keysEnabled = false;
            

                            if (fullScreened == true)
                                graphics.ToggleFullScreen();

                            // The chosen level comes back as the form's Name, parsed as an index
                            // into levelProgressionList.
                            Form redForm = LoadDialogs.SelectALevel(myEngine);

                            if (redForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                int intFromDialog = Convert.ToInt32(redForm.Name);
                                LoadDialogs.ClearItAll();
                                // Unlike the Play path, this passes the list entry unchanged, then
                                // sets levelIndex and moves on with NextLevel.
                                myEngine.LoadLevel(myEngine.levelProgressionList[intFromDialog]);
                                myEngine.levelIndex = intFromDialog;
                                myEngine.NextLevel();
                                keysEnabled = true;
                            }

                            else
                                keysEnabled = true;

                            if (fullScreened == true)
                                graphics.ToggleFullScreen();


                            lookedForPos = 0;
                            break;

                        case "BlueSelected":
                            keysEnabled = false;

                        
                            if (fullScreened == true)
                                graphics.ToggleFullScreen();

                            // On OK, the text of the dialog's first ten boxes is collected in
                            // order and handed to multiLoad, which returns the new progression
                            // list. Play then starts at entry 0.
                            Form blueForm = LoadDialogs.LoadMultipleLevels(myEngine);

                            if (blueForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                List<string> textFromDialog = new List<string>();
                                

                                for (int i = 0; i < 10; i++)
                                {
                                    textFromDialog.Add(LoadDialogs.allBoxes[i].Text);
                                }
                                myEngine.levelProgressionList = LoadDialogs.multiLoad(myEngine.levelProgressionList, textFromDialog);
                                keysEnabled = true;
                                LoadDialogs.ClearItAll();
                                myEngine.LoadLevel(myEngine.levelProgressionList[0]);
                                myEngine.levelIndex = 0;
                                myEngine.NextLevel();
                            }

                            else
                                keysEnabled = true; 

                            if (fullScreened == true)
                                graphics.ToggleFullScreen();

                            lookedForPos = 0; 
                            break;

                        case "GreenSelected":
                            keysEnabled = false;

                          

                            if (fullScreened == true)
                                graphics.ToggleFullScreen();

                            // A file is accepted only if its folder equals the dialog's
                            // InitialDirectory. FileName is the folder, a separator, then
                            // SafeFileName, so cutting at SafeFileName's position minus one drops
                            // the separator before comparing.
                            OpenFileDialog openFileDialog = LoadDialogs.LoadSingleLevel();

                            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK
                                && openFileDialog.FileName.Substring(0, openFileDialog.FileName.LastIndexOf(openFileDialog.SafeFileName) - 1).Equals(openFileDialog.InitialDirectory))
                            {

                                // The name is cut at the first ".slv", so "a.slv" is loaded as
                                // "a". A name without that text is passed unchanged.
                                if (openFileDialog.SafeFileName.Contains(".slv"))
                                    myEngine.LoadLevel(openFileDialog.SafeFileName.Substring(0, openFileDialog.SafeFileName.IndexOf(".slv")));

                                else
                                    myEngine.LoadLevel(openFileDialog.SafeFileName);
                                

                                keysEnabled = true;
                            }

                            else
                                keysEnabled = true; 

                            if (fullScreened == true)
                                graphics.ToggleFullScreen();

                            break;

                        case "BlackSelected":
                            currentMenu = "Main";
                            break;
                    }
                }
            }

            // Runs every frame, after the menu actions, so it records whether Enter was down this
            // frame for the edge check in the next one.
            if (keyState.IsKeyDown(Keys.Enter) && keysEnabled)
            {
                justEntered = true;
            }

            else
                justEntered = false;

            // Backspace returns to Main from either submenu and does nothing in Main. It needs no
            // edge check, because repeating the change has no further effect.
            if (keyState.IsKeyDown(Keys.Back) && keysEnabled)
            {
                switch (currentMenu)
                {
                    case "Main":
                        break;
                    case "Options":
                        currentMenu = "Main";
                        break;

                    case "LevelSelect":
                        currentMenu = "Main";
                        break;
                }
            }
        }

        /// <summary>
        /// Paints the background opaque and stretched to the client area, then the logo, then the
        /// balls of the current menu.
        /// </summary>
        public void Draw(SpriteBatch sprites)
        {
            // The background pass uses SpriteBlendMode.None, so it overwrites whatever was on
            // screen.
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.BackToFront, SaveStateMode.None);

            spriteBatch.Draw(mainBg, new Rectangle(0, 0, myEngine.Window.ClientBounds.Width, myEngine.Window.ClientBounds.Height), Color.White);

            spriteBatch.End();


            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);

            // The 600x200 logo is centered on ballX, 50 px from the top.
            spriteBatch.Draw(logoTex, new Rectangle((int)ballX - 300, 50, 600, 200), Color.White);

            spriteBatch.End();

            // Exactly one of these matches, since currentMenu only ever holds one of the three
            // names.
            if (currentMenu.Equals("Main"))
                GoToMainMenu();

            if (currentMenu.Equals("Options"))
                GoToOptionMenu();


            if (currentMenu.Equals("LevelSelect"))
                GoToLevelSelect();
            
        }

        /// <summary>
        /// Draws the four balls with no labels, using the same layer depths as the menus.
        /// </summary>
        public void GoToAMenu()
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);


            // Each sprite is placed by its top-left corner, so half the size is subtracted to
            // center it. Layer depth is 1 − size/600, and BackToFront sorting draws larger balls
            // later, on top. For example, 400 gives 0.33 and 65 gives 0.89.
            spriteBatch.Draw(greenBall, new Rectangle((int)(greenPos) - greenSize / 2, (int)greenVert - greenSize / 2, greenSize, greenSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - greenSize / 600f);

            spriteBatch.Draw(blueBall, new Rectangle((int)(bluePos) - blueSize / 2, (int)blueVert - blueSize / 2, blueSize, blueSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - blueSize / 600f);

            spriteBatch.Draw(redBall, new Rectangle((int)(redPos) - redSize / 2, (int)redVert - redSize / 2, redSize, redSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - redSize / 600f);

            spriteBatch.Draw(blackBall, new Rectangle((int)(blackPos) - blackSize / 2, (int)blackVert - blackSize / 2, blackSize, blackSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - blackSize / 600f);

            spriteBatch.End();
        }




        /// <summary>
        /// Main menu labels: green is Play, blue is Options, red is Level Select and black is Quit.
        /// These match the cases in Update's "Main" switch.
        /// </summary>
        public void GoToMainMenu()
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);


            spriteBatch.Draw(greenBall, new Rectangle((int)(greenPos) - greenSize / 2, (int)greenVert - greenSize / 2, greenSize, greenSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - greenSize / 600f);

            spriteBatch.Draw(blueBall, new Rectangle((int)(bluePos) - blueSize / 2, (int)blueVert - blueSize / 2, blueSize, blueSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - blueSize / 600f);

            spriteBatch.Draw(redBall, new Rectangle((int)(redPos) - redSize / 2, (int)redVert - redSize / 2, redSize, redSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - redSize / 600f);

            spriteBatch.Draw(blackBall, new Rectangle((int)(blackPos) - blackSize / 2, (int)blackVert - blackSize / 2, blackSize, blackSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - blackSize / 600f);


            // A label uses the size of its ball plus 1 in its depth, so it sorts just in front of
            // that ball but still behind any larger ball.
            spriteBatch.Draw(playTex, new Rectangle((int)(greenPos) - greenSize / 2, (int)greenVert - greenSize / 2, greenSize, greenSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (greenSize + 1) / 600f);

            spriteBatch.Draw(optionTex, new Rectangle((int)(bluePos) - blueSize / 2, (int)blueVert - blueSize / 2, blueSize, blueSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (blueSize + 1) / 600f);

            spriteBatch.Draw(levelTex, new Rectangle((int)(redPos) - redSize / 2, (int)redVert - redSize / 2, redSize, redSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (redSize + 1) / 600f);

            spriteBatch.Draw(quitTex, new Rectangle((int)(blackPos) - blackSize / 2, (int)blackVert - blackSize / 2, blackSize, blackSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (blackSize + 1) / 600f);

            spriteBatch.End();
        }

        /// <summary>
        /// Options labels: green is fullscreen, blue is resolution, red is sound and black is Back.
        /// Blue and red change texture with higherRes and sound.
        /// </summary>
        public void GoToOptionMenu()
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);


            spriteBatch.Draw(greenBall, new Rectangle((int)(greenPos) - greenSize / 2, (int)greenVert - greenSize / 2, greenSize, greenSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (greenSize) / 600f);

            spriteBatch.Draw(blueBall, new Rectangle((int)(bluePos) - blueSize / 2, (int)blueVert - blueSize / 2, blueSize, blueSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (blueSize) / 600f);

            spriteBatch.Draw(redBall, new Rectangle((int)(redPos) - redSize / 2, (int)redVert - redSize / 2, redSize, redSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (redSize) / 600f);

            spriteBatch.Draw(blackBall, new Rectangle((int)(blackPos) - blackSize / 2, (int)blackVert - blackSize / 2, blackSize, blackSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (blackSize) / 600f);


            spriteBatch.Draw(fullscreenTex, new Rectangle((int)(greenPos) - greenSize / 2, (int)greenVert - greenSize / 2, greenSize, greenSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (greenSize + 1) / 600f);

            // Shows the resolution most recently chosen from this menu, not one read from the
            // device.
            if (higherRes)
            {
                spriteBatch.Draw(highRes, new Rectangle((int)(bluePos) - blueSize / 2, (int)blueVert - blueSize / 2, blueSize, blueSize),
                    null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (blueSize + 1) / 600f);
            }

            else
            {
                spriteBatch.Draw(lowRes, new Rectangle((int)(bluePos) - blueSize / 2, (int)blueVert - blueSize / 2, blueSize, blueSize),
                    null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (blueSize + 1) / 600f);
            }

            // The label follows the sound flag, which the red ball toggles.
            if (sound)
            {
                spriteBatch.Draw(soundOnTex, new Rectangle((int)(redPos) - redSize / 2, (int)redVert - redSize / 2, redSize, redSize),
                    null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (redSize + 1) / 600f);
            }

            else
            {
                spriteBatch.Draw(soundOffTex, new Rectangle((int)(redPos) - redSize / 2, (int)redVert - redSize / 2, redSize, redSize),
                    null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (redSize + 1) / 600f);
            }

            spriteBatch.Draw(backTex, new Rectangle((int)(blackPos) - blackSize / 2, (int)blackVert - blackSize / 2, blackSize, blackSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (blackSize + 1) / 600f);

            spriteBatch.End();

        }

        /// <summary>
        /// Level-select labels: green opens a single file, blue loads a list of levels, red picks
        /// one level and black is Back.
        /// </summary>
        public void GoToLevelSelect()
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);


            spriteBatch.Draw(greenBall, new Rectangle((int)(greenPos) - greenSize / 2, (int)greenVert - greenSize / 2, greenSize, greenSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (greenSize) / 600f);

            spriteBatch.Draw(blueBall, new Rectangle((int)(bluePos) - blueSize / 2, (int)blueVert - blueSize / 2, blueSize, blueSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (blueSize) / 600f);

            spriteBatch.Draw(redBall, new Rectangle((int)(redPos) - redSize / 2, (int)redVert - redSize / 2, redSize, redSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (redSize) / 600f);

            spriteBatch.Draw(blackBall, new Rectangle((int)(blackPos) - blackSize / 2, (int)blackVert - blackSize / 2, blackSize, blackSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (blackSize) / 600f);


            // Same rectangles and depth rule as the ball beneath each label.
            spriteBatch.Draw(loadTex, new Rectangle((int)(greenPos) - greenSize / 2, (int)greenVert - greenSize / 2, greenSize, greenSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (greenSize + 1) / 600f);

            spriteBatch.Draw(listTex, new Rectangle((int)(bluePos) - blueSize / 2, (int)blueVert - blueSize / 2, blueSize, blueSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (blueSize + 1) / 600f);

            spriteBatch.Draw(editorTex, new Rectangle((int)(redPos) - redSize / 2, (int)redVert - redSize / 2, redSize, redSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (redSize + 1) / 600f);

            spriteBatch.Draw(backTex, new Rectangle((int)(blackPos) - blackSize / 2, (int)blackVert - blackSize / 2, blackSize, blackSize),
                null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1 - (blackSize + 1) / 600f);

            spriteBatch.End();
        }

    }
}
