/*
 * Runs the game loop, switching between the main menu and a level, and draws and handles the
 * in-level pause menu and its options submenu. The constructor fills the level progression list,
 * either from the command line or from levProg.txt. Initialize then loads content, starts the
 * music and builds the first level. Each frame, Update and Draw branch on inLevel: they hand
 * control to MenuSystem, or they run the level along with the reset countdown and the pause menus.
 * The level that is played or shown is held in level. When a built Level has a Scene, that Scene
 * is shown first, the Level waits in loading, and NextLevel swaps in what comes next.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Spalva
{
    /// <summary>
    /// The engine of the game.  Handles transitioning between menu and in-level.  Also handles the in-level menu.  
    /// </summary>
    
    public class Engine : Game
    {
        private const byte BGALPHA = 127;

        /// <summary>
        /// Counted in Update calls, so at the fixed 60 steps per second the black reset screen
        /// lasts about a third of a second.
        /// </summary>
        private const int LOAD_TIME = 20; // Time that level has load icon on the screen.
        /// <summary>
        /// Sound state applied at start-up; if it is false, the music is paused right after it
        /// starts playing.
        /// </summary>
        private const bool SOUND_DEFAULT = true;

        // Whether it's in a level or in the game.
        public bool inLevel;
        /// <summary>
        /// True while the pause menu is open; Update reads menu input only while it is set.
        /// </summary>
        public bool paused;
        /// <summary>
        /// True while the options submenu replaces the pause menu; both menus share selection, so
        /// the same row numbers mean different actions.
        /// </summary>
        public bool pausedOptions;
        /// <summary>
        /// Edge latch shared by the Menu key and Enter, so holding a key acts only once; it is
        /// cleared on any frame while paused when Enter is up.
        /// </summary>
        public bool wasDown;
        /// <summary>
        /// Edge latch for the Up and Down keys, so holding an arrow moves the highlight by one row
        /// only.
        /// </summary>
        public bool menuSelected;
        /// <summary>
        /// Highlighted row of the pause menu, kept between 1 and 3.
        /// </summary>
        private int selection = 1;

        // Variables for in-game menu.
        public MenuSystem menu;
        public GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// State that is updated and drawn now; this is either a Level or the Scene shown before
        /// it.
        /// </summary>
        GameState level;
        /// <summary>
        /// A built Level waiting behind its Scene; it is null once the Level itself is in level.
        /// </summary>
        Level loading;
        /// <summary>
        /// Counts down once per Update after a reset; while it is above zero, Draw shows only
        /// black.
        /// </summary>
        int load_timer; // Time that level has load icon on the screen.

        #region Variables
        // File Handling Variables
        public List<String> levelProgressionList = new List<string>();

        // All the textures
        SpriteFont CSFont;
        /// <summary>
        /// Each animation set is indexed first by variant and then by layer; LoadContent fills
        /// these arrays.
        /// </summary>
        Texture2D[][] standingTex = new Texture2D[4][];
        Texture2D[][] runningTex = new Texture2D[4][];
        Texture2D[][] jumpingTex = new Texture2D[3][];
        Texture2D[][] pushingTex = new Texture2D[4][];
        Texture2D[] coloredTex;
        Texture2D[] envTex;
        Texture2D[] rotTex;
        Texture2D[] bulletTex;
        Texture2D[] enemyTex;
        Texture2D[] deathTex;

        Texture2D aText;
        Texture2D sText;
        Texture2D dText;
        Texture2D frameText;
        Texture2D zoompanText;
        Texture2D zoompanaltText;
        Texture2D photText;
        Texture2D controlText;
        Texture2D defaultMask;
        Texture2D resumeTex;
        Texture2D optionsWideTex;
        Texture2D mainMenuTex;
        Texture2D keysTex;
        Texture2D selectionTex;
        Texture2D bufferTex;
        Texture2D backInGameTex;
        Texture2D soundOnInGameTex;
        Texture2D soundOffInGameTex;
        Texture2D fullScreenInGameTex;
        
        Song music;

        MediaLibrary library;

        /// <summary>
        /// Index into levelProgressionList of the next level; NextLevel loads the entry just before
        /// it.
        /// </summary>
        public int levelIndex;
        #endregion

        public Engine(String[] args)
        {
            // A level given on the command line is used as it stands, with no ".slv" added, and it
            // becomes the only entry in the list.
            if (args.Length > 0) levelProgressionList.Add(args[0]);
            else LoadLevelProg();
            // Starting with a command-line level skips the main menu; Initialize only opens the
            // menu when this is false.
            inLevel = args.Length > 0;

            graphics = new GraphicsDeviceManager(this);
            Content = new ContentManager(Services);
            Content.RootDirectory = "Content\\";

            library = new MediaLibrary();
        }

        protected override void Initialize()
        {
            // The menu must exist before NextLevel runs, because NextLevel writes
            // menu.levelTracker.
            menu = new MenuSystem(this, Content, graphics);

            IsFixedTimeStep = true;
            TargetElapsedTime = TimeSpan.FromSeconds(1.0 / 60.0);

            graphics.IsFullScreen = false;
            graphics.ApplyChanges();
            // base.Initialize calls LoadContent, so music and all the textures are loaded before
            // the code below uses them.
            base.Initialize();

            //Start main music
            MediaPlayer.Play(music);
            menu.sound = SOUND_DEFAULT;
            if (!menu.sound) MediaPlayer.Pause();
            MediaPlayer.IsRepeating = true;

            // level is null at this point, so NextLevel first builds the level named at levelIndex
            // 0.
            NextLevel();

            // Go to the menu if we didn't start with a level.
            if (!inLevel) menu.GoToMainMenu();
        }

        /// <summary>
        /// Create a new level to float through.
        /// </summary>
        /// <param name="game">game for which to generate a level</param>
        void CreateLevel(Game game)
        {
            // Every texture set is handed to the Level; the arrays filled in LoadContent are
            // passed as shared references.
            loading = new Level(this, game, CSFont, deathTex, enemyTex, pushingTex, jumpingTex, runningTex, standingTex, coloredTex,
                                envTex, aText, sText, dText, frameText, zoompanText, photText, zoompanaltText, 
                                controlText, Content, GraphicsDevice, rotTex, bulletTex, defaultMask);
            // With no Scene, the Level is played straight away and nothing waits in loading.
            if (loading.Scene == null)
            {
                level = loading;
                loading = null;
            }
            else
            {
                // The Scene is shown first and loading keeps the Level until NextLevel swaps it
                // in.
                level = loading.Scene;
            }
        }

        /// <summary>
        /// Loads a new level.
        /// </summary>
        /// <param name="filename">the name of the level to be loaded</param>
        public void LoadLevel(String filename)
        {
            // The previous name is kept so that a failed load can put it back.
            String oldName = GameState.fileName;
            GameState.fileName = filename + ".slv";
            // Hacky... but i had to...
            foreach (string level in levelProgressionList)
            {
                // menu.levelTracker becomes one past the position of the file in the progression
                // list; with duplicate entries IndexOf gives the first one, so duplicates all give
                // the same value.
                if (level.Equals(GameState.fileName)) menu.levelTracker = levelProgressionList.IndexOf(level) + 1;
            }

            // Only missing or unloadable files are caught, and both restore the old name; any
            // other exception passes to the caller.
            try
            {
                CreateLevel(this);
            }
            catch (FileNotFoundException)
            {
                GameState.fileName = oldName;
            }
            catch (FileLoadException)
            {
                GameState.fileName = oldName;
            }

            inLevel = true;
            // The name only equals the old one after a load when the load failed and was undone,
            // unless the same file was asked for again. For example, old "a.slv" with a failed
            // request "b" gives "a.slv" against "b.slv", so play stays on the menu.
            if (oldName.Equals(GameState.fileName) && !oldName.Equals(filename + ".slv")) inLevel = false;
        }

        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            try
            {
                // A missing font is ignored and CSFont stays null, which is then passed on to each
                // Level.
                CSFont = Content.Load<SpriteFont>("CSFont");
            }
            catch (Exception)
            {
            }

            #region Textures
            Room.BackGround = Content.Load<Texture2D>("images\\Backgrounds\\default");
            Room.BackGroundTrans = Content.Load<Texture2D>("images\\Backgrounds\\default-transparent");

            // These three-slot arrays fill slots 0 and 2 only; slot 1 stays null.
            deathTex = new Texture2D[3];
            deathTex[0] = Content.Load<Texture2D>("images\\DeathReelColor");
            deathTex[2] = Content.Load<Texture2D>("images\\DeathReelOutline");

            enemyTex = new Texture2D[3];
            enemyTex[0] = Content.Load<Texture2D>("images\\WanderingSpiritColor");
            enemyTex[2] = Content.Load<Texture2D>("images\\WanderingSpiritOutline");

            for (int i = 0; i < 3; i++)
            {
                // Variant 0 has Color, Outline and Glow layers; variants 1 and up add a White
                // layer in slot 3. Jumping has variants 0–2, and the other animations have 0–3.
                jumpingTex[i] = new Texture2D[(i > 0 ? 4 : 3)];
                jumpingTex[i][0] = Content.Load<Texture2D>("images\\JumpingReelColor-" + i);
                jumpingTex[i][1] = Content.Load<Texture2D>("images\\JumpingReelOutline-" + i);
                jumpingTex[i][2] = Content.Load<Texture2D>("images\\JumpingReelGlow-" + i);
                if (i > 0)
                {
                    jumpingTex[i][3] = Content.Load<Texture2D>("images\\JumpingReelWhite-" + i);
                }
            }

            for (int i = 0; i < 4; i++)
            {
                standingTex[i] = new Texture2D[(i > 0 ? 4 : 3)];
                standingTex[i][0] = Content.Load<Texture2D>("images\\StandingReelColor-" + i);
                standingTex[i][1] = Content.Load<Texture2D>("images\\StandingReelOutline-" + i);
                standingTex[i][2] = Content.Load<Texture2D>("images\\StandingReelGlow-" + i);
                if (i > 0)
                {
                    standingTex[i][3] = Content.Load<Texture2D>("images\\StandingReelWhite-" + i);
                }
            }

            for (int i = 0; i < 4; i++)
            {
                pushingTex[i] = new Texture2D[(i > 0 ? 4 : 3)];
                pushingTex[i][0] = Content.Load<Texture2D>("images\\PushingReelColor-" + i);
                pushingTex[i][1] = Content.Load<Texture2D>("images\\PushingReelOutline-" + i);
                pushingTex[i][2] = Content.Load<Texture2D>("images\\PushingReelGlow-" + i);
                if (i > 0)
                {
                    pushingTex[i][3] = Content.Load<Texture2D>("images\\PushingReelWhite-" + i);
                }
            }

            for (int i = 0; i < 4; i++)
            {
                runningTex[i] = new Texture2D[(i > 0 ? 4 : 3)];
                runningTex[i][0] = Content.Load<Texture2D>("images\\RunningReelColor-" + i);
                runningTex[i][1] = Content.Load<Texture2D>("images\\RunningReelOutline-" + i);
                runningTex[i][2] = Content.Load<Texture2D>("images\\RunningReelGlow-" + i);
                if (i > 0)
                {
                    runningTex[i][3] = Content.Load<Texture2D>("images\\RunningReelWhite-" + i);
                }
            }

            // Slots: 0 blank block, 1 block, 2 outline block; all three are set before CreateLevel
            // first runs.
            coloredTex = new Texture2D[3];
            coloredTex[1] = Content.Load<Texture2D>("images\\Block");

            envTex = new Texture2D[1];
            envTex[0] = Content.Load<Texture2D>("images\\envBlocks");

            coloredTex[0] = Content.Load<Texture2D>("images\\Block blank");
            coloredTex[2] = Content.Load<Texture2D>("images\\outlineBlock");

            rotTex = new Texture2D[3];
            rotTex[0] = Content.Load<Texture2D>("images\\rot-1");
            rotTex[2] = Content.Load<Texture2D>("images\\rot-3");

            bulletTex = new Texture2D[3];
            bulletTex[0] = Content.Load<Texture2D>("images\\bullet-1");
            bulletTex[2] = Content.Load<Texture2D>("images\\bullet-3");

            defaultMask = Content.Load<Texture2D>("images\\default_mask");
            controlText = Content.Load<Texture2D>("images\\Controls");

            // Must be loaded before Initialize calls MediaPlayer.Play.
            music = Content.Load<Song>("Sounds\\MainMusic");

            resumeTex = Content.Load<Texture2D>("images\\Resume");
            optionsWideTex = Content.Load<Texture2D>("images\\OptionsWide");
            mainMenuTex = Content.Load<Texture2D>("images\\MainMenu");
            keysTex = Content.Load<Texture2D>("images\\Keyz");
            selectionTex = Content.Load<Texture2D>("images\\Selection");

            bufferTex = Content.Load<Texture2D>("images\\WhitePanel");
            backInGameTex = Content.Load<Texture2D>("images\\BackInGame");
            soundOnInGameTex = Content.Load<Texture2D>("images\\SoundOnInGame");
            soundOffInGameTex = Content.Load<Texture2D>("images\\SoundOffInGame");

            fullScreenInGameTex = Content.Load<Texture2D>("images\\fullScreenInGame");
            #endregion
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            if (inLevel)
            {
                // The black screen of a reset counts down, then the level is built afresh from its file.
                if (load_timer > 0 && --load_timer == 0) CreateLevel(this);

                // Exit the application properly.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed) this.Exit();

                KeyboardState ks = Keyboard.GetState();
                
                // Keys come from the player's keymap, so they are only read when the level has a
                // player room.
                if (level.PlayerRoom != null)
                {
                    // Reset the level
                    if (ks.IsKeyDown(level.PlayerRoom.player.keymap.ResetLevel))
                    {
                        // Holding the reset key sets the timer back to 20 each frame, so the
                        // rebuild happens 20 updates after the key is released.
                        load_timer = LOAD_TIME;
                    }
                    // Get the in-game menu
                    if (ks.IsKeyDown(level.PlayerRoom.player.keymap.Menu) && !paused)
                    {
                        // The Menu key only opens the menu; it is ignored while paused, and the
                        // menu closes through Resume or Back.
                        if (!wasDown)
                        {
                            paused = true;
                            wasDown = true;
                        }
                    }
                    else
                    {
                        // While paused, the latch is left for the Enter handling below to clear.
                        if (!paused) wasDown = false;
                    }
                }
                
                if (paused)
                {
                    // Pause Menu Movement Code
                    if (ks.IsKeyDown(Keys.Down))
                    {
                        // Down moves to a lower row, up to row 3, once per press; with Down held,
                        // Up is ignored.
                        if (selection < 3 && !menuSelected)
                        {
                            selection++;
                        }
                        menuSelected = true;
                    }
                    else
                    {
                        if (ks.IsKeyDown(Keys.Up))
                        {
                            if (selection > 1 && !menuSelected)
                            {
                                selection--;
                            }
                            menuSelected = true;
                        }
                        else
                        {
                            // Releasing both arrows re-arms the latch for the next press.
                            menuSelected = false;
                        }
                    }

                    //Selection code
                    if (ks.IsKeyDown(Keys.Enter))
                    {
                        if (!pausedOptions)
                        {
                            // Pause menu rows: 1 Resume, 2 Options, 3 Main Menu.
                            switch (selection)
                            {
                                case 1:
                                    if (!wasDown)
                                    {
                                        paused = false;
                                        wasDown = true;
                                    }
                                    break;
                                case 2:
                                    if (!wasDown)
                                    {
                                        pausedOptions = true;
                                        wasDown = true;
                                    }
                                    break;
                                case 3:
                                    if (!wasDown)
                                    {
                                        ReturnToMenu();
                                    }
                                    // These resets run on every frame Enter is held on row 3, not
                                    // only when ReturnToMenu is called.
                                    paused = false;
                                    pausedOptions = false;
                                    menu.keysEnabled = true;
                                    menu.justEntered = true;
                                    break;
                            }
                        }
                        // Execution of pause options.
                        else
                        {
                            // Options rows: 1 Back, 2 Sound, 3 Full screen. selection is still 2
                            // on entering options, but wasDown stays set until Enter is released,
                            // so sound is not toggled at once.
                            switch (selection)
                            {
                                case 1:
                                    if (!wasDown)
                                    {
                                        pausedOptions = false;
                                        wasDown = true;
                                    }
                                    break;
                                case 2:
                                    // Sound Toggle Code
                                    if (!wasDown)
                                    {
                                        // The music is paused or resumed to match the new sound
                                        // flag before the flag is flipped.
                                        if (menu.sound) MediaPlayer.Pause();
                                        else MediaPlayer.Resume();

                                        menu.sound = !menu.sound;
                                        wasDown = true;
                                    }
                                    break;
                                case 3:
                                    // Fullscreen Toggle Code
                                    if (!wasDown)
                                    {
                                        // ApplyChanges is needed for the new full-screen setting
                                        // to take effect.
                                        graphics.IsFullScreen = !graphics.IsFullScreen;
                                        graphics.ApplyChanges();
                                        wasDown = true;
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Releasing Enter re-arms both the Enter handling and the Menu key.
                        wasDown = false;
                    }
                }
                //Return to main menu
                if (ks.IsKeyDown(Keys.Back))
                {
                    // Backspace leaves the level at any time, paused or not, and rebuilds it for
                    // the next entry.
                    ReturnToMenu();
                }

                // The level is updated on every in-level frame, including while paused or during
                // the reset countdown.
                level.Update(gameTime, ks);
            }
            else
            {
                menu.Update(gameTime);
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            if (inLevel) 
            {
                // During the reset countdown only a black screen is drawn and the level and menus
                // are skipped.
                if (load_timer > 0)
                {
                    // Create black background
                    GraphicsDevice.Clear(Color.Black);
                    base.Draw(gameTime);
                    return;
                }
                else
                {
                    // Without a player room, such as for a Scene, the clear colour is black.
                    GraphicsDevice.Clear(level.PlayerRoom == null ? Color.Black : level.PlayerRoom.backgroundColor);
                    level.Draw(spriteBatch);
                    // Initialize the pause menu
                    if (paused)
                    {
                        InGameMenu();
                    }
                    
                    // Initialize the pause options menu
                    if (pausedOptions)
                    {
                        // When both flags are set, the options menu is drawn after the pause menu
                        // and so covers it.
                        InGameOptionsMenu();
                    }
                }
            }
            else
            {
                menu.Draw(spriteBatch);
            }


            base.Draw(gameTime);
        }

        public void LoadLevelProg()
        {
            // The file is opened relative to the working directory; if it is missing, the
            // constructor throws.
            FileStream file = new FileStream("levProg.txt", FileMode.Open, FileAccess.Read);

            int i = 0;
            StringBuilder builder = new StringBuilder("");

            while (i < file.Length)
            {
                // Each byte becomes one char, so only single-byte text comes through as written.
                builder.Append((char)file.ReadByte());
                i++;
            }
            file.Close();

            String parseString = builder.ToString();

            while (parseString.Contains("<name>"))
            {
                // Takes the text between the first "<name>" (6 chars) and "</name>" and adds
                // ".slv". For example, "<name>cave</name><name>sky</name>" gives "cave.slv" and
                // then "sky.slv".
                levelProgressionList.Add(parseString.Substring(parseString.IndexOf("<name>") + 6, (parseString.IndexOf("</name>") - (parseString.IndexOf("<name>") + 6))) + ".slv");
                // Removes everything up to and including the first "</name>" (7 chars), so the
                // loop ends when no "<name>" is left.
                parseString = parseString.Substring(parseString.IndexOf("</name>") + 7);
            }

        }

        public void NextLevel()
        {
            // The first load assumes the progression list is non-empty; an empty list throws here
            // before any level is created.
            if (level == null)
            {
                GameState.fileName = levelProgressionList[levelIndex];
                CreateLevel(this);
            }
            
            // A non-null loading means a Scene is showing; the next Scene in its chain is shown,
            // and at the end of the chain the waiting Level is swapped in.
            if (loading != null)
            {
                if (level.Scene != null)
                {
                    level = level.Scene;
                }
                else
                {
                    level = loading;
                    loading = null;
                }
            }
            else
            {
                // levelTracker takes the index before the wrap, so it is one past the position of
                // the file loaded below.
                levelIndex++;
                menu.levelTracker = levelIndex;

                    levelIndex %= levelProgressionList.Count;
                    // This loads the entry before the new levelIndex, which is the one levelIndex
                    // pointed at before the increment. With 3 levels and levelIndex 2: it becomes
                    // 3, wraps to 0, and list[(0+3-1)%3] = list[2] is loaded.
                    GameState.fileName = levelProgressionList[(levelIndex + levelProgressionList.Count - 1) % levelProgressionList.Count];
                    CreateLevel(this);
            }
        }
        
        public void InGameMenu()
        {
            // Drawing the menu also sets paused, so a Draw call can set it.
            paused = true;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);

            // White panel stretched over the whole window behind the menu.
            spriteBatch.Draw(bufferTex, new Rectangle(0, 0, Window.ClientBounds.Width, Window.ClientBounds.Height), Color.White);
            spriteBatch.End();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);

            // Three buttons 300×75, centred, at 6/9, 7/9 and 8/9 of the window height; these match
            // rows 1–3.
            spriteBatch.Draw(resumeTex, new Rectangle(Window.ClientBounds.Width / 2 - 150, Window.ClientBounds.Height * 6 / 9, 300, 75), Color.White);
            spriteBatch.Draw(optionsWideTex, new Rectangle(Window.ClientBounds.Width / 2 - 150, Window.ClientBounds.Height * 7 / 9, 300, 75), Color.White);
            spriteBatch.Draw(mainMenuTex, new Rectangle(Window.ClientBounds.Width / 2 - 150, Window.ClientBounds.Height * 8 / 9, 300, 75), Color.White);
            spriteBatch.End();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);

            spriteBatch.Draw(keysTex, new Rectangle(Window.ClientBounds.Width / 2 - 400, 10, 800, 400), Color.White);
            // The markers sit on row (5+selection)/9 and spread 25 px outward for each lower row.
            // At width 800, selection 1 places them at x 250 and 500, and selection 3 at 200 and
            // 550.
            spriteBatch.Draw(selectionTex, new Rectangle(Window.ClientBounds.Width / 2 - 150 - 25 * (selection - 1), Window.ClientBounds.Height * (5 + selection) / 9, 300, 75), Color.White);
            spriteBatch.Draw(selectionTex, new Rectangle(Window.ClientBounds.Width / 2 + 100 + 25 * (selection - 1), Window.ClientBounds.Height * (5 + selection) / 9, 300, 75), Color.White);
            spriteBatch.End();
        }

        public void InGameOptionsMenu()
        {
            // Uses the same layout as the pause menu, with the sound button picked from the
            // current sound flag.
            paused = true;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);

            spriteBatch.Draw(bufferTex, new Rectangle(0, 0, Window.ClientBounds.Width, Window.ClientBounds.Height), Color.White);
            spriteBatch.End();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);

            spriteBatch.Draw(backInGameTex, new Rectangle(Window.ClientBounds.Width / 2 - 150, Window.ClientBounds.Height * 6 / 9, 300, 75), Color.White);
    
            // The button shows the current state, not the action the button takes.
            if (menu.sound)
            {
                spriteBatch.Draw(soundOnInGameTex, new Rectangle(Window.ClientBounds.Width / 2 - 150, Window.ClientBounds.Height * 7 / 9, 300, 75), Color.White);
            }
            else
            {
                spriteBatch.Draw(soundOffInGameTex, new Rectangle(Window.ClientBounds.Width / 2 - 150, Window.ClientBounds.Height * 7 / 9, 300, 75), Color.White);
            }

            spriteBatch.Draw(fullScreenInGameTex, new Rectangle(Window.ClientBounds.Width / 2 - 150, Window.ClientBounds.Height * 8 / 9, 300, 75), Color.White);
            spriteBatch.End();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None);

            spriteBatch.Draw(keysTex, new Rectangle(Window.ClientBounds.Width / 2 - 400, 10, 800, 400), Color.White);
            spriteBatch.Draw(selectionTex, new Rectangle(Window.ClientBounds.Width / 2 - 150 - 25 * (selection - 1), Window.ClientBounds.Height * (5 + selection) / 9, 300, 75), Color.White);
            spriteBatch.Draw(selectionTex, new Rectangle(Window.ClientBounds.Width / 2 + 100 + 25 * (selection - 1), Window.ClientBounds.Height * (5 + selection) / 9, 300, 75), Color.White);
        	spriteBatch.End();
        }
        
        public void ReturnToMenu()
        {
            // Makes the menu accept keys again and marks it as just entered.
            inLevel = false;
            menu.keysEnabled = true;
            menu.justEntered = true;
            // Rebuilds the current file, so the next time the level is entered it starts fresh.
            CreateLevel(this);
        }
    }
}
