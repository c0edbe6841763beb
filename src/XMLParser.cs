/*
 * Builds a game level from a level file read as plain text. The file is cut into <object> and
 * <trigger> blocks, and each block is turned into blocks, enemies, turrets, the player, static
 * textures, cut scenes or triggers, all found by substring search. Each object is placed in a room
 * of the Level passed in. The constructor only reads the file and splits out the objects; callers
 * then run SetStats, FillLists, SetPlayer and FillTriggers, and finally PopRooms. Room placement
 * goes through FindRoom, which divides by the room size SetStats writes into the Level.
 * FillTriggers reads thePlayer, so SetPlayer must come first. Parsed objects wait in the parser's
 * lists until PopRooms hands them to each room and to the level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Spalva {
    /// <summary>
    /// Keeps the whole file text and the result of each parsing pass. Every pass searches
    /// fileString or allObjects with IndexOf and Substring, so tag names and the fixed spacing
    /// inside the file must match exactly what the code looks for.
    /// </summary>
    class XMLParser {
        /// <summary>
        /// The entire level file as one string. Every parsing method searches it or the object
        /// strings cut from it.
        /// </summary>
        private string fileString;
        /// <summary>
        /// Passed unchanged to every Initialize call, for the player, blocks, enemies and turrets
        /// alike.
        /// </summary>
        private int myTargetSize;
        private Level myLevel;
        
        //Defines some common colors
        private Color redColor = Color.Red;
        private Color greenColor = Color.Green;
        private Color blueColor = Color.Blue;
        private Color blackColor = Color.Black;
        /// <summary>
        /// Given to blocks named Black and to blocks, enemies and turrets with an unknown or
        /// missing colour name. ReturnEnvs picks out environment blocks by equality with this
        /// value, so it must differ from the three named colours.
        /// </summary>
        private Color nullColor = new Color(.01f, .01f, .01f, .01f);

        /// <summary>
        /// Pixel margin around a block's position. If moving the block's x or y by this much lands
        /// in another room, ReturnBlocks also puts a copy of the block in that room.
        /// </summary>
        private static int BLOCK_FLEX = 25;

        //Characters between the end of an entity property's "</name>" and its value
        private static int ENTITY_VALUE_SKIP = 17;
        //Characters between the end of a trigger's "<name>Location</name>" and its value
        private static int TRIGGER_VALUE_SKIP = 21;

        /// <summary>
        /// Device that Texture2D.FromFile uses for every image path named in the file.
        /// </summary>
        private GraphicsDevice graphics;

        /// <summary>
        /// Level settings in a fixed order: level width, level height, room width, room height,
        /// gravity. The Get accessors read them by index 0 to 4.
        /// </summary>
        private List<double> stats = new List<double>();
        /// <summary>
        /// Raw text of each &lt;object&gt;…&lt;/object&gt; block, tags included, in file order. The
        /// constructor fills it and every object pass reads it.
        /// </summary>
        private List<string> allObjects = new List<string>();

        /// <summary>
        /// Every ColoredBlock built by ReturnBlocks, including the copies made for neighbouring
        /// rooms. The four colour lists below are filtered from it.
        /// </summary>
        private List<GameObject> allBlocks = new List<GameObject>();
        private List<string> blockTexts = new List<string>();

        private List<GameObject> redBlocks = new List<GameObject>();
        private List<GameObject> blueBlocks = new List<GameObject>();
        private List<GameObject> greenBlocks = new List<GameObject>();

        private List<GameObject> envBlocks = new List<GameObject>();

        private List<GameObject> allEnemies = new List<GameObject>();
        private List<GameObject> allTurrets = new List<GameObject>();

        /// <summary>
        /// Parallel with textureLocs: the texture at index i is drawn at textureLocs[i].
        /// </summary>
        private List<Texture2D> allTextures = new List<Texture2D>();
        private List<Vector2> textureLocs = new List<Vector2>();
        
        /// <summary>
        /// Sprite sets supplied by the caller and passed straight through to the players, enemies,
        /// blocks and turrets built here.
        /// </summary>
        private Texture2D[][] standing;
        private Texture2D[][] running;
        private Texture2D[][] pushing;
        private Texture2D[][] jumping;
        private Texture2D[] colored;
        private Texture2D[] env;
        private Texture2D[] rotTurret;
        private Texture2D[] bullet;
        private Texture2D[] enemy;
        private Texture2D[] death;
        private Texture2D defaultMask;
        private SpriteFont CSFont;

        /// <summary>
        /// Location rectangles read from the file. ReturnTriggers looks them up by ID when a
        /// trigger names a location.
        /// </summary>
        private List<ParserLocation> allLocations = new List<ParserLocation>();
        /// <summary>
        /// Raw text of each &lt;trigger&gt;…&lt;/trigger&gt; block, in file order.
        /// </summary>
        private List<string> allTriggers = new List<string>();

        /// <summary>
        /// Triggers sorted by what their effect acts on. PopRooms moves room triggers into their
        /// own room and the other two kinds into the level.
        /// </summary>
        private List<Trigger<IRoomEffect>> allRoomTriggers = new List<Trigger<IRoomEffect>>();
        private List<Trigger<ILevelEffect>> allLevelTriggers = new List<Trigger<ILevelEffect>>();
        private List<Trigger<IPlayerEffect>> allPlayerTriggers = new List<Trigger<IPlayerEffect>>();

        /// <summary>
        /// The first player in the file, set by SetPlayer. ReturnTriggers and GetPlayerRoomCoords
        /// read it.
        /// </summary>
        public Player thePlayer;
        private ContentManager Content;   

        /// <summary>
        /// Stores the caller's sprites, font, content manager and device, reads the whole stream
        /// into fileString and splits it into object blocks. Nothing is placed in the level until
        /// the public fill methods are called.
        /// </summary>
        public XMLParser(FileStream inStream, int inSize, Level level, SpriteFont CSFont, Texture2D[] death, Texture2D[] enemy, Texture2D[][] pushingTex, Texture2D[][] jumpingTex, Texture2D[][] runningTex, Texture2D[][] standingTex, Texture2D[] coloredTex, Texture2D[] envTex, Texture2D[] rotTex, Texture2D[] bulletTex, Texture2D defaultMask, ContentManager manager, GraphicsDevice graphics) {
            Content = manager;
            this.graphics = graphics;
            this.CSFont = CSFont;
            // Must come before ReturnObjects, which scans fileString.
            fileString = FilestreamToString(inStream);
            myTargetSize = inSize;
            running = runningTex;
            standing = standingTex;
            jumping = jumpingTex;
            pushing = pushingTex;
            colored = coloredTex;
            this.death = death;
            this.enemy = enemy;
            env = envTex;
            myLevel = level;
            bullet = bulletTex;
            rotTurret = rotTex;
            this.defaultMask = defaultMask;

            // Only objects are split here; trigger blocks are cut out later by FillTriggers.
            ReturnObjects();
        }

        #region Collection of Retrieval Methods

        /// <summary>
        /// Keeps the first player in the file. If the file has none, list indexing throws
        /// ArgumentOutOfRangeException. Building the player calls FindRoom, so SetStats should
        /// already have run.
        /// </summary>
        public void SetPlayer() {
            thePlayer = ReturnPlayers()[0];
        }

        /// <summary>
        /// Blocks are built first because the colour lists are filtered from allBlocks. Enemies,
        /// turrets and textures go straight into their own lists or rooms. Each call appends to
        /// these lists again.
        /// </summary>
        public void FillLists() {
            ReturnBlocks();

            redBlocks = ReturnReds();
            blueBlocks = ReturnBlues();
            greenBlocks = ReturnGreens();
            envBlocks = ReturnEnvs();

            ReturnEnemies();
            ReturnTurrets();

            ReturnTextures();
        }

        /// <summary>
        /// Locations are read before triggers because ReturnTriggers resolves location IDs against
        /// allLocations. thePlayer must already be set by SetPlayer.
        /// </summary>
        public void FillTriggers() {
            ReturnLocations();
            ReturnTriggerStrings();
            ReturnTriggers();
        }

        /// <summary>
        /// Copies the room size from the file into the Level, where FindRoom divides by it. This
        /// must run before any method that places objects in rooms.
        /// </summary>
        public void SetStats() {
            GetLevelStats();

            myLevel.room_height = GetRoomHeight();
            myLevel.room_width = GetRoomWidth();
        }
        #endregion

        /// <summary>
        /// Reads from the stream's current position one byte at a time. Each byte becomes one char
        /// of the same numeric value, so ASCII tags can be found by plain string search.
        /// </summary>
        private string FilestreamToString(FileStream filestream) {
            StringBuilder builder = new StringBuilder("");

            for (int i = 0; i < filestream.Length; i++)
                builder.Append((char)filestream.ReadByte());

            return builder.ToString();
        }

        /// <summary>
        /// Cuts out the &lt;level-settings&gt; section and reads five values from it by locating
        /// each opening and closing tag. If a tag is missing, IndexOf gives -1 and the length comes
        /// out negative, so Substring throws ArgumentOutOfRangeException. A non-numeric value makes
        /// Convert throw FormatException.
        /// </summary>
        private void GetLevelStats() {
            string parseString = fileString;

            string statString = parseString.Substring(
                parseString.IndexOf("<level-settings>") + "<level-settings>".Length,
                parseString.IndexOf("</level-settings>") - (parseString.IndexOf("<level-settings>") + "<level-settings>".Length));

            int levelWidth = Convert.ToInt32(statString.Substring(
                statString.IndexOf("<level-width>") + "<level-width>".Length,
                statString.IndexOf("</level-width>") - (statString.IndexOf("<level-width>") + "<level-width>".Length)));

            int levelHeight = Convert.ToInt32(statString.Substring(
                statString.IndexOf("<level-height>") + "<level-height>".Length,
                statString.IndexOf("</level-height>") - (statString.IndexOf("<level-height>") + "<level-height>".Length)));

            int roomWidth = Convert.ToInt32(statString.Substring(
                statString.IndexOf("<room-width>") + "<room-width>".Length,
                statString.IndexOf("</room-width>") - (statString.IndexOf("<room-width>") + "<room-width>".Length)));

            int roomHeight = Convert.ToInt32(statString.Substring(
                statString.IndexOf("<room-height>") + "<room-height>".Length,
                statString.IndexOf("</room-height>") - (statString.IndexOf("<room-height>") + "<room-height>".Length)));

            // Unlike the four integers above, gravity may be fractional. It is parsed with the
            // current culture's number format.
            double gravity = Convert.ToDouble(statString.Substring(
                statString.IndexOf("<gravity>") + "<gravity>".Length,
                statString.IndexOf("</gravity>") - (statString.IndexOf("<gravity>") + "<gravity>".Length)));

            // The order of these additions fixes the indices the getters below read.
            stats.Add(levelWidth);
            stats.Add(levelHeight);
            stats.Add(roomWidth);
            stats.Add(roomHeight);
            stats.Add(gravity);
        }
        /// <summary>
        /// Each getter reads a fixed index of stats, so GetLevelStats must have run first. A second
        /// run appends five more values, which the getters never read.
        /// </summary>
        public int GetLevelWidth() {
            return (int)stats[0];
        }
        public int GetLevelHeight() {
            return (int)stats[1];
        }
        public int GetRoomWidth() {
            return (int)stats[2];
        }
        public int GetRoomHeight() {
            return (int)stats[3];
        }
        /// <summary>
        /// Stored as a double and narrowed to float when returned.
        /// </summary>
        public float GetGravity() {
            return (float)stats[4];
        }

        /// <summary>
        /// Repeatedly takes the first &lt;object&gt;…&lt;/object&gt; span and keeps the text after
        /// its closing tag (9 is the length of "&lt;/object&gt;"). Each object is therefore stored
        /// once, in file order. Objects cannot nest, because the first closing tag ends the span.
        /// </summary>
        private void ReturnObjects() {
            string parseString = fileString;

            while (parseString.Contains("<object>")) {
                allObjects.Add(parseString.Substring(
                        parseString.IndexOf("<object>"),
                        parseString.IndexOf("</object>") + "</object>".Length - (parseString.IndexOf("<object>"))));
                parseString = parseString.Substring(parseString.IndexOf("</object>") + 9);
            }
        }

        /// <summary>
        /// Same cutting loop as ReturnObjects, applied to &lt;trigger&gt; blocks; 10 is the length
        /// of "&lt;/trigger&gt;".
        /// </summary>
        private void ReturnTriggerStrings() {
            string parseString = fileString;

            while (parseString.Contains("<trigger>")) {
                allTriggers.Add(parseString.Substring(
                        parseString.IndexOf("<trigger>"),
                        parseString.IndexOf("</trigger>") + "</trigger>".Length - (parseString.IndexOf("<trigger>"))));
                parseString = parseString.Substring(parseString.IndexOf("</trigger>") + 10);
            }
        }

        /// <summary>
        /// Handles objects whose type is exactly Texture. Each one is recorded twice: in the
        /// parser's parallel lists and in the room that contains its file position.
        /// </summary>
        private void ReturnTextures() {
            //Goes through each parsed object string, and turns into the appropriate object based on string content
            foreach (string objectString in allObjects) {
                if (objectString.Contains("<type>Texture</type>")) {
                    int x = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("<x>") + "<x>".Length,
                        objectString.IndexOf("</x>") - (objectString.IndexOf("<x>") + "<x>".Length)));

                    int y = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("<y>") + "<y>".Length,
                        objectString.IndexOf("</y>") - (objectString.IndexOf("<y>") + "<y>".Length)));

                    // The path is the first <value> after "Texture</name>", so the value belongs
                    // to the Texture property and not to an earlier one.
                    int textureIndex = objectString.IndexOf("Texture</name>");

                    string texture = objectString.Substring(
                        objectString.IndexOf("<value>", textureIndex) + "<value>".Length,
                        objectString.IndexOf("</value>", textureIndex) - (objectString.IndexOf("<value>", textureIndex) + "<value>".Length));

                    // Forward slashes in the file become backslashes before the path is loaded.
                    texture = texture.Replace('/', '\\');

                    Texture2D textureTex = Texture2D.FromFile(graphics, texture);
                    // The world position adds the top-left room's origin, while the room lookup
                    // below uses the raw file position.
                    Vector2 textureLoc = new Vector2(x + myLevel.GetRooms()[0, 0].Bounds.X, y + myLevel.GetRooms()[0, 0].Bounds.Y);

                    allTextures.Add(textureTex);
                    textureLocs.Add(textureLoc);

                    // FindRoom picks the room. With rooms 800 wide and 600 high, x 1700 and y 300
                    // go to room [2, 0].
                    myLevel.GetRooms()[FindRoom(false, x), FindRoom(true, y)].StaticTextures.Add(textureTex);
                    myLevel.GetRooms()[FindRoom(false, x), FindRoom(true, y)].TextureLocations.Add(textureLoc);
                }
            }
        }
        public List<Texture2D> GetTextures() {
            return allTextures;
        }
        public List<Vector2> GetTextureLocations() {
            return textureLocs;
        }
        /// <summary>
        /// Returns the background path with backslashes, or null when the file has no
        /// &lt;background&gt; tag.
        /// </summary>
        public string GetBackground() {
            if (!fileString.Contains("<background>")) return null;

            int startIndex = fileString.IndexOf("<background>") + "<background>".Length;

            return fileString.Substring(
                startIndex,
                fileString.IndexOf("</background>") - startIndex).Replace('/', '\\');
        }

        /// <summary>
        /// Builds a CutScene from each &lt;cutscene&gt; block in turn and assigns it to
        /// level.Scene. When several blocks are processed, the last one assigned is the one that
        /// stays. Art, colour, text position and text lines are each optional.
        /// </summary>
        public void GetCutScene(Engine engine, Level level, GraphicsDevice graphics) {
            String parseString = fileString;
            while (parseString.Contains("<cutscene>")) {
                int startIndex = parseString.IndexOf("<cutscene>") + "<cutscene>".Length;

                String cutsceneString = parseString.Substring(
                    startIndex,
                    parseString.IndexOf("</cutscene>") - startIndex);

                // Moves past this block before it is parsed, so the while loop ends once no
                // <cutscene> is left.
                parseString = parseString.Substring(parseString.IndexOf("</cutscene>") + "</cutscene>".Length);

                Texture2D cutsceneTexture = null;
                if (cutsceneString.Contains("<art>")) {
                    int artPathStart = cutsceneString.IndexOf("<art>") + "<art>".Length;
                    String artPath = cutsceneString.Substring(
                        artPathStart,
                        cutsceneString.IndexOf("</art>") - artPathStart).Replace('/', '\\');

                    // These three load errors leave the texture null. The method then returns, so
                    // neither this cut scene nor any later one is assigned; earlier ones keep
                    // their assignment. A block without <art> skips this step and uses a null
                    // texture.
                    try {
                        cutsceneTexture = Texture2D.FromFile(graphics, artPath);
                    } catch (FileNotFoundException) {
                    } catch (ArgumentNullException) {
                    } catch (DirectoryNotFoundException) {
                    }
                    if (cutsceneTexture == null) {
                        return;
                    }
                }

                CutScene cutscene = new CutScene(engine, cutsceneTexture);
                // Without a font, the scene is assigned bare and the loop stops, leaving later
                // blocks unread.
                if (CSFont == null) {
                    level.Scene = cutscene;
                    break;
                } else
                    cutscene.SetFont(CSFont);

                // The colour defaults to black, and names other than the four listed leave it
                // black. 7 is the length of "<color>".
                Color color = Color.Black;
                if (cutsceneString.Contains("<color>")) {
                    int colorStart = cutsceneString.IndexOf("<color>") + 7;
                    int colorEnd = cutsceneString.IndexOf("</color>");
                    switch (cutsceneString.Substring(colorStart, colorEnd - colorStart)) {
                        case "Red":
                            color = Color.Red;
                            break;
                        case "Blue":
                            color = Color.Blue;
                            break;
                        case "Green":
                            color = Color.Green;
                            break;
                        case "White":
                            color = Color.White;
                            break;
                    }
                }
                cutscene.SetTextColor(color);

                // A missing coordinate stays 0. The 3 skips "<x>" or "<y>", and int.Parse throws
                // on non-numeric text.
                Vector2 textPos = new Vector2();
                if (cutsceneString.Contains("<x>")) {
                    int xStart = cutsceneString.IndexOf("<x>") + 3;
                    int xEnd = cutsceneString.IndexOf("</x>");
                    textPos.X = int.Parse(cutsceneString.Substring(xStart, xEnd - xStart));
                }
                if (cutsceneString.Contains("<y>")) {
                    int yStart = cutsceneString.IndexOf("<y>") + 3;
                    int yEnd = cutsceneString.IndexOf("</y>");
                    textPos.Y = int.Parse(cutsceneString.Substring(yStart, yEnd - yStart));
                }
                cutscene.SetTextPos(textPos);

                // Adds each <text> element as one line, in order, turning the two characters
                // backslash and n into a real newline. Cutting past "</text>" (7 characters) makes
                // the loop advance.
                while(cutsceneString.Contains("<text>")) {
                    int textStart = cutsceneString.IndexOf("<text>") + 6;
                    int textEnd = cutsceneString.IndexOf("</text>");
                    cutscene.AddText(cutsceneString.Substring(textStart, textEnd-textStart).Replace("\\n", "\n"));
                    cutsceneString = cutsceneString.Substring(textEnd + 7);
                }

                level.Scene = cutscene;
            }
        }

        /// <summary>
        /// Builds a Player for each object whose text contains "&gt;Player&lt;". Position and
        /// physics values are read at fixed offsets after each property name. Level is optional and
        /// defaults to 0; movement speed, max speed, drag and jump height must all be present.
        /// </summary>
        public List<Player> ReturnPlayers() {
            List<Player> toReturn = new List<Player>();

            foreach (string objectString in allObjects) {
                if (objectString.Contains(">Player<")) {
                    int playerX = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("<x>") + "<x>".Length,
                        objectString.IndexOf("</x>") - (objectString.IndexOf("<x>") + "<x>".Length)));

                    int playerY = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("<y>") + "<y>".Length,
                        objectString.IndexOf("</y>") - (objectString.IndexOf("<y>") + "<y>".Length)));

                    int playerLevel = 0;
                    // "Level</name>" has 12 characters, so a match at position p gives p + 29. If
                    // "Level" is absent, IndexOf gives -1 and the result is 28, just below the 29
                    // the check below requires, so the level stays 0.
                    int playerLevelIndex = objectString.IndexOf("Level") + "Level</name>".Length + ENTITY_VALUE_SKIP;
                    if (playerLevelIndex >= "Level</name>".Length + ENTITY_VALUE_SKIP) {
                        playerLevel = Convert.ToInt32(objectString.Substring(
                        playerLevelIndex,
                        objectString.IndexOf("</value>", playerLevelIndex) - playerLevelIndex));
                    }

                    // The value starts ENTITY_VALUE_SKIP characters past the end of "Movement
                    // Speed</name>" and ends at the first "</value>" after the property name. The
                    // reads below use the same pattern.
                    int playerMovementSpeed = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("Movement Speed") + "Movement Speed</name>".Length + ENTITY_VALUE_SKIP,
                        objectString.IndexOf("</value>", objectString.IndexOf("Movement Speed")) - (objectString.IndexOf("Movement Speed") + "Movement Speed</name>".Length + ENTITY_VALUE_SKIP)));

                    int playerMaxSpeed = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("Max Speed") + "Max Speed</name>".Length + ENTITY_VALUE_SKIP,
                        objectString.IndexOf("</value>", objectString.IndexOf("Max Speed")) - (objectString.IndexOf("Max Speed") + "Max Speed</name>".Length + ENTITY_VALUE_SKIP)));

                    //Drag needs to be renormalized
                    float drag = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("Movement Drag") + "Movement Drag</name>".Length + ENTITY_VALUE_SKIP,
                        objectString.IndexOf("</value>", objectString.IndexOf("Movement Drag")) - (objectString.IndexOf("Movement Drag") + "Movement Drag</name>".Length + ENTITY_VALUE_SKIP)));
                    // The file stores drag as an integer 20 times larger than the value used, so a
                    // file drag of 10 becomes 0.5.
                    drag = drag / 20;

                    int playerJump = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("Jump Height") + "Jump Height</name>".Length + ENTITY_VALUE_SKIP,
                        objectString.IndexOf("</value>", objectString.IndexOf("Jump Height")) - (objectString.IndexOf("Jump Height") + "Jump Height</name>".Length + ENTITY_VALUE_SKIP)));

                    Player temp = new Player();
                    Room room = myLevel.GetRooms()[FindRoom(false, playerX), FindRoom(true, playerY)];
                    // The spawn point is offset by the top-left room's origin, the same
                    // file-to-world conversion used for every object here.
                    temp.Initialize(room, myTargetSize, new Vector2(playerX + myLevel.GetRooms()[0, 0].Bounds.X, playerY + myLevel.GetRooms()[0, 0].Bounds.Y), pushing, jumping, standing, running, drag, playerMaxSpeed, playerJump, playerMovementSpeed, playerLevel);
                    toReturn.Add(temp);
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Builds a turret from each object whose text contains "Turret" anywhere. Shot colour is
        /// required. Bullet speed defaults to 20 and rate of fire to 80 when their labels are
        /// missing.
        /// </summary>
        public void ReturnTurrets() {
            List<string> turretStrings = new List<string>();
            
            foreach (string objectString in allObjects) {
                if (objectString.Contains("Turret")) {
                    turretStrings.Add(objectString);
                }
            }

            foreach (string turretString in turretStrings) {
                    int turretX = Convert.ToInt32(turretString.Substring(
                        turretString.IndexOf("<x>") + "<x>".Length,
                        turretString.IndexOf("</x>") - (turretString.IndexOf("<x>") + "<x>".Length)));

                    int turretY = Convert.ToInt32(turretString.Substring(
                        turretString.IndexOf("<y>") + "<y>".Length,
                        turretString.IndexOf("</y>") - (turretString.IndexOf("<y>") + "<y>".Length)));

                    Room room = myLevel.GetRooms()[FindRoom(false, turretX), FindRoom(true, turretY)];

                    int turretColorIndex = (turretString.IndexOf("Shot Color") + "Shot Color</name>".Length + ENTITY_VALUE_SKIP);

                    string colorString = turretString.Substring(
                        turretColorIndex,
                        turretString.IndexOf("</value>", turretColorIndex) - turretColorIndex);

                    // This index is used only when the label exists. If it is absent, IndexOf's -1
                    // would point into unrelated text, which is why the read below checks first.
                    int turretSpeedIndex = (turretString.IndexOf("Bullet Speed") + "Bullet Speed</name>".Length + ENTITY_VALUE_SKIP);

                    float turretSpeedFloat = 20;

                    if (turretString.Contains("Bullet Speed"))
                        turretSpeedFloat = (float)Convert.ToDouble(turretString.Substring(
                        turretSpeedIndex,
                        turretString.IndexOf("</value>", turretSpeedIndex) - turretSpeedIndex));

                    int turretROFIndex = (turretString.IndexOf("Rate of Fire") + "Rate of Fire</name>".Length + ENTITY_VALUE_SKIP);

                    float turretROFFloat = 80;

                    if (turretString.Contains("Rate of Fire"))
                        turretROFFloat = (float)Convert.ToDouble(turretString.Substring(
                        turretROFIndex,
                        turretString.IndexOf("</value>", turretROFIndex) - turretROFIndex));

                    // Colour names other than Red, Green or Blue leave the turret with nullColor.
                    Color turretColor = nullColor;

                    switch (colorString) {
                        case "Red":
                            turretColor = redColor;
                            break;
                        case "Green":
                            turretColor = greenColor;
                            break;
                        case "Blue":
                            turretColor = blueColor;
                            break;
                    }

                    //Find whether it's stationary or rotating
                    if (turretString.Contains("Stationary")) { //Stationary Turret
                        // Fire directions come from whether North, South, East or West appear
                        // anywhere in the object text.
                        StationaryTurret turretStat = new StationaryTurret();
                        turretStat.Initialize(room, rotTurret, myTargetSize, new Vector2(turretX + myLevel.GetRooms()[0, 0].Bounds.X, turretY + myLevel.GetRooms()[0, 0].Bounds.Y), turretColor, turretROFFloat, turretSpeedFloat, bullet, 5, turretString.Contains("North"),turretString.Contains("South"),turretString.Contains("East"),turretString.Contains("West"));
                        allTurrets.Add(turretStat);
                    } else { //Rotating turret
                        // Rotating turrets need all three angle properties. The sweep ends at
                        // start plus arc, so a start of 45 with an arc of 90 ends at 135.
                        int turretStartIndex = (turretString.IndexOf("Angle Start") + "Angle Start</name>".Length + ENTITY_VALUE_SKIP);
                        int turretStartAngle = Convert.ToInt32(turretString.Substring(
                            turretStartIndex,
                            turretString.IndexOf("</value>", turretStartIndex) - turretStartIndex));

                        int turretArcIndex = (turretString.IndexOf("Arc Length") + "Arc Length</name>".Length + ENTITY_VALUE_SKIP);
                        int turretArcLength = Convert.ToInt32(turretString.Substring(
                            turretArcIndex,
                            turretString.IndexOf("</value>", turretArcIndex) - turretArcIndex));

                        int turretStepIndex = (turretString.IndexOf("Angle Step") + "Angle Step</name>".Length + ENTITY_VALUE_SKIP);
                        int turretAngleStep = Convert.ToInt32(turretString.Substring(
                            turretStepIndex,
                            turretString.IndexOf("</value>", turretStepIndex) - turretStepIndex));

                        RotatingTurret turretRot = new RotatingTurret();
                        turretRot.Initialize(room, rotTurret, myTargetSize, new Vector2(turretX + myLevel.GetRooms()[0, 0].Bounds.X, turretY + myLevel.GetRooms()[0, 0].Bounds.Y), turretColor, turretROFFloat, turretSpeedFloat, bullet, 5, turretString.Contains("Aim at Player"), turretStartAngle, turretStartAngle + turretArcLength, turretAngleStep, false, false);
                        allTurrets.Add(turretRot);
                    }
            }
        }
        public List<GameObject> GetAllTurrets() {
            return allTurrets;
        }

        /// <summary>
        /// Builds enemies from objects whose type ends in "Enemy". Each starts with the shared
        /// enemy sprites; Black enemies swap them for the death sprites.
        /// </summary>
        public void ReturnEnemies() {
            List<string> enemyStrings = new List<string>();
            // Replaced by enemy or death before it is ever used.
            Texture2D[] texture = new Texture2D[3];

            foreach (string objectString in allObjects) {
                if (objectString.Contains("Enemy</type>")) {
                    enemyStrings.Add(objectString);
                }
            }

            foreach (string enemyString in enemyStrings) {
                texture = enemy;
                int enemyX = Convert.ToInt32(enemyString.Substring(
                    enemyString.IndexOf("<x>") + "<x>".Length,
                    enemyString.IndexOf("</x>") - (enemyString.IndexOf("<x>") + "<x>".Length)));

                int enemyY = Convert.ToInt32(enemyString.Substring(
                    enemyString.IndexOf("<y>") + "<y>".Length,
                    enemyString.IndexOf("</y>") - (enemyString.IndexOf("<y>") + "<y>".Length)));

                Room room = myLevel.GetRooms()[FindRoom(false, enemyX), FindRoom(true, enemyY)];

                int enemySpeed = Convert.ToInt32(enemyString.Substring(
                    enemyString.IndexOf("Movement Speed") + "Movement Speed</name>".Length + ENTITY_VALUE_SKIP,
                    enemyString.IndexOf("</value>", enemyString.IndexOf("Movement Speed")) - (enemyString.IndexOf("Movement Speed") + "Movement Speed</name>".Length + ENTITY_VALUE_SKIP)));

                float enemyDrag = Convert.ToInt32(enemyString.Substring(
                    enemyString.IndexOf("Movement Drag") + "Movement Drag</name>".Length + ENTITY_VALUE_SKIP,
                    enemyString.IndexOf("</value>", enemyString.IndexOf("Movement Drag")) - (enemyString.IndexOf("Movement Drag") + "Movement Drag</name>".Length + ENTITY_VALUE_SKIP)));

                //Drag needs to be renormalized
                enemyDrag = enemyDrag / 20;

                int enemyMaxSpeed = Convert.ToInt32(enemyString.Substring(
                    enemyString.IndexOf("Max Speed") + "Max Speed</name>".Length + ENTITY_VALUE_SKIP,
                    enemyString.IndexOf("</value>", enemyString.IndexOf("Max Speed")) - (enemyString.IndexOf("Max Speed") + "Max Speed</name>".Length + ENTITY_VALUE_SKIP)));

                // The checks run in this order, and a later match overrides an earlier one, so
                // text containing both "Red" and "Blue" gives blue. Words are matched anywhere in
                // the object text, not only in the colour value.
                Color color = nullColor;
                if (enemyString.Contains("Red"))
                    color = redColor;
                if (enemyString.Contains("Green"))
                    color = greenColor;
                if (enemyString.Contains("Blue"))
                    color = blueColor;
                if (enemyString.Contains("Black")) {
                    color = blackColor;
                    texture = death;
                }

                // Flying enemies follow a waypoint path; each value in the Path property is an
                // "x,y" pair.
                if (enemyString.Contains("Flying")) {
                    List<string> pathStrings = new List<string>();

                    int pathIndex = enemyString.IndexOf("Path</name>") + "Path</name>".Length + ENTITY_VALUE_SKIP;
                    // Each pass takes the text up to the next "</value>" as one point and jumps
                    // just past the following "<value>". The loop runs while that next value sits
                    // at the fixed distance the file layout uses; the last point is added after
                    // the loop.
                    while (enemyString.IndexOf("<value>", pathIndex) == enemyString.IndexOf("</value>", pathIndex) + 18) {
                        pathStrings.Add(enemyString.Substring(
                            pathIndex,
                            enemyString.IndexOf("</value>", pathIndex) - pathIndex));
                        pathIndex = enemyString.IndexOf("<value>", pathIndex) + "<value>".Length;
                    }
                    pathStrings.Add(enemyString.Substring(
                            pathIndex,
                            enemyString.IndexOf("</value>", pathIndex) - pathIndex));

                    List<Vector2> path = new List<Vector2>();
                    foreach (string point in pathStrings) {
                        // "120,340" gives 120 from before the comma and 340 from after it. A point
                        // without a comma makes Substring throw.
                        int pathX = Convert.ToInt32(point.Substring(
                            0,
                            point.IndexOf(",")));

                        int pathY = Convert.ToInt32(point.Substring(
                            point.IndexOf(",") + 1,
                            point.Length - point.IndexOf(",") - 1));

                        path.Add(new Vector2(pathX, pathY));
                    }
                    // The spawn point closes the path. Path points stay in file coordinates,
                    // without the top-left room offset that is added to the spawn position.
                    path.Add(new Vector2(enemyX, enemyY));

                    WaypointEnemy temp = new WaypointEnemy();
                    temp.Initialize(room, myTargetSize, new Vector2(enemyX + myLevel.GetRooms()[0, 0].Bounds.X, enemyY + myLevel.GetRooms()[0, 0].Bounds.Y), texture, enemySpeed, enemyMaxSpeed, enemyDrag, color, path);
                    allEnemies.Add(temp);
                } 
                // This check is independent of the Flying check, so an object containing both
                // words produces two enemies. The three behaviour flags need exact <value>
                // entries.
                if (enemyString.Contains("Patrolling")) {
                    bool isChasing = enemyString.Contains("<value>Chasing</value>");
                    bool isPatrolling = enemyString.Contains("<value>Patrolling</value>");
                    bool isRunningAway = enemyString.Contains("<value>Running Away</value>");

                    WalkingEnemy temp = new WalkingEnemy();
                    temp.Initialize(room, myTargetSize, new Vector2(enemyX + myLevel.GetRooms()[0, 0].Bounds.X, enemyY + myLevel.GetRooms()[0, 0].Bounds.Y), texture, isChasing, isRunningAway, false, enemySpeed, enemyMaxSpeed, enemyDrag, color);
                    allEnemies.Add(temp);
                }
            }
        }

        /// <summary>
        /// Selects objects whose text contains "Block" anywhere.
        /// </summary>
        private List<string> ReturnBlockStrings() {
            List<string> blockStrings = new List<string>();

            foreach (string objectString in allObjects) {
                if (objectString.Contains("Block")) {
                    blockStrings.Add(objectString);
                }
            }

            return blockStrings;
        }
        /// <summary>
        /// Creates one ColoredBlock per block object, in the room that holds its position. It also
        /// adds a non-pushable, non-falling copy to each neighbouring room the block lies within
        /// BLOCK_FLEX pixels of.
        /// </summary>
        private void ReturnBlocks() {

            //Goes through each parsed 'block' string, and turns into the appropriate object based on string content
            foreach (string objectString in ReturnBlockStrings()) {

                int blockX = Convert.ToInt32(objectString.Substring(
                    objectString.IndexOf("<x>") + "<x>".Length,
                    objectString.IndexOf("</x>") - (objectString.IndexOf("<x>") + "<x>".Length)));

                int blockY = Convert.ToInt32(objectString.Substring(
                    objectString.IndexOf("<y>") + "<y>".Length,
                    objectString.IndexOf("</y>") - (objectString.IndexOf("<y>") + "<y>".Length)));

                Color color = nullColor;
                // The colour comes from the first <value> in the object. Black and unknown names
                // both map to nullColor, so these blocks are later sorted as environment blocks.
                switch (objectString.Substring(
                        objectString.IndexOf("<value>") + "<value>".Length,
                        objectString.IndexOf("</value>") - (objectString.IndexOf("<value>") + "<value>".Length))) {
                    case "Red":
                        color = redColor;
                        break;
                    case "Green":
                        color = greenColor;
                        break;
                    case "Blue":
                        color = blueColor;
                        break;
                    case "Black":
                        color = nullColor;
                        break;
                    default:
                        color = nullColor;
                        break;
                }

                // The texture path is the first value after the first "Texture" in the text. An
                // empty value means the block uses the shared colored sprites.
                int textureIndex = objectString.IndexOf("Texture");
                string texture = objectString.Substring(
                    objectString.IndexOf("<value>", textureIndex) + "<value>".Length,
                    objectString.IndexOf("</value>", textureIndex) - (objectString.IndexOf("<value>", textureIndex) + "<value>".Length));

                string maskString = "";

                if (!texture.Equals("")) {
                    // The mask path drops the last four characters and appends "-mask.png", so
                    // "tiles/wall.png" gives "tiles/wall-mask.png".
                    maskString = texture.Substring(0, texture.Length - 4) + "-mask.png";
                }

                texture = texture.Replace('/', '\\');
                maskString = maskString.Replace('/', '\\');

                Room room = myLevel.GetRooms()[FindRoom(false, blockX), FindRoom(true, blockY)];

                // Slot 0 is always the shared first colored sprite. Slots 1 and 2 both hold either
                // the block's own texture or the shared second sprite.
                Texture2D[] tex = new Texture2D[3];
                tex[0] = colored[0];
                if (!texture.Equals("")) {
                    tex[1] = Texture2D.FromFile(graphics, texture);
                } else {
                    tex[1] = colored[1];
                }
                tex[2] = tex[1];

                Texture2D mask = null;
                // A missing mask file leaves the mask null; other load errors still propagate.
                if (!maskString.Equals("")) {
                    try {
                        mask = Texture2D.FromFile(graphics, maskString);
                    } catch (FileNotFoundException) {
                    }
                }

                ColoredBlock tempBlockMain = new ColoredBlock();
                // The last argument is true when the object text lacks "Visible".
                tempBlockMain.Initialize(room, myTargetSize, new Vector2(blockX + myLevel.GetRooms()[0, 0].Bounds.X, blockY + myLevel.GetRooms()[0, 0].Bounds.Y), color, mask, tex, objectString.Contains("Pushable"), objectString.Contains("Falling"), !objectString.Contains("Visible"));
                allBlocks.Add(tempBlockMain);

                bool left = false;
                bool right = false;
                bool back = false;
                bool front = false;

                // With 800-pixel rooms in a level wider than 815, blockX 790 checks 815, and
                // FindRoom gives 1 instead of 0, so right is set. A block at x 20 checks -5, which
                // FindRoom clamps to 0, the same column, so no left copy is made.
                if (FindRoom(false, blockX - BLOCK_FLEX) != FindRoom(false, blockX))
                    left = true;
                if (FindRoom(false, blockX + BLOCK_FLEX) != FindRoom(false, blockX))
                    right = true;
                if (FindRoom(true, blockY - BLOCK_FLEX) != FindRoom(true, blockY))
                    back = true;
                if (FindRoom(true, blockY + BLOCK_FLEX) != FindRoom(true, blockY))
                    front = true;

                if (left) {
                    Room newRoom = myLevel.GetRooms()[FindRoom(false, blockX - BLOCK_FLEX), FindRoom(true, blockY)];
                    ColoredBlock tempBlock = new ColoredBlock();
                    // Copies keep the original world position and share the mask and texture
                    // array; only their room differs.
                    tempBlock.Initialize(newRoom, myTargetSize, new Vector2(blockX + myLevel.GetRooms()[0, 0].Bounds.X, blockY + myLevel.GetRooms()[0, 0].Bounds.Y), color, mask, tex, false, false, !objectString.Contains("Visible"));
                    allBlocks.Add(tempBlock);
                }
                if (right) {
                    Room newRoom = myLevel.GetRooms()[FindRoom(false, blockX + BLOCK_FLEX), FindRoom(true, blockY)];
                    ColoredBlock tempBlock = new ColoredBlock();
                    tempBlock.Initialize(newRoom, myTargetSize, new Vector2(blockX + myLevel.GetRooms()[0, 0].Bounds.X, blockY + myLevel.GetRooms()[0, 0].Bounds.Y), color, mask, tex, false, false, !objectString.Contains("Visible"));
                    allBlocks.Add(tempBlock);
                }
                if (back) {
                    Room newRoom = myLevel.GetRooms()[FindRoom(false, blockX), FindRoom(true, blockY - BLOCK_FLEX)];
                    ColoredBlock tempBlock = new ColoredBlock();
                    tempBlock.Initialize(newRoom, myTargetSize, new Vector2(blockX + myLevel.GetRooms()[0, 0].Bounds.X, blockY + myLevel.GetRooms()[0, 0].Bounds.Y), color, mask, tex, false, false, !objectString.Contains("Visible"));
                    allBlocks.Add(tempBlock);
                }
                if (front) {
                    Room newRoom = myLevel.GetRooms()[FindRoom(false, blockX), FindRoom(true, blockY + BLOCK_FLEX)];
                    ColoredBlock tempBlock = new ColoredBlock();
                    tempBlock.Initialize(newRoom, myTargetSize, new Vector2(blockX + myLevel.GetRooms()[0, 0].Bounds.X, blockY + myLevel.GetRooms()[0, 0].Bounds.Y), color, mask, tex, false, false, !objectString.Contains("Visible"));
                    allBlocks.Add(tempBlock);
                }
            }
        }

        /// <summary>
        /// Filters allBlocks by exact colour equality. ReturnGreens, ReturnReds and ReturnEnvs do
        /// the same for their own colour.
        /// </summary>
        private List<GameObject> ReturnBlues() {
            List<GameObject> blueBlocks = new List<GameObject>();

            foreach (GameObject go in allBlocks) {
                if (go.color == blueColor) {
                    blueBlocks.Add(go);
                }
            }

            return blueBlocks;
        }
        private List<GameObject> ReturnGreens() {
            List<GameObject> greenBlocks = new List<GameObject>();

            foreach (GameObject go in allBlocks) {
                if (go.color == greenColor) {
                    greenBlocks.Add(go);
                }
            }

            return greenBlocks;
        }
        private List<GameObject> ReturnReds() {
            List<GameObject> redBlocks = new List<GameObject>();

            foreach (GameObject go in allBlocks) {
                if (go.color == redColor) {
                    redBlocks.Add(go);
                }
            }

            return redBlocks;
        }
        /// <summary>
        /// Environment blocks are those with nullColor: colour names of Black, unknown names, or no
        /// usable name.
        /// </summary>
        private List<GameObject> ReturnEnvs() {
            List<GameObject> envBlocks = new List<GameObject>();

            foreach (GameObject go in allBlocks) {
                if (go.color == nullColor) {
                    envBlocks.Add(go);
                }
            }

            return envBlocks;
        }

        /// <summary>
        /// These getters return the parser's own lists, so changes made by a caller show up here
        /// too.
        /// </summary>
        public List<GameObject> GetReds() {
            return redBlocks;
        }
        public List<GameObject> GetGreens() {
            return greenBlocks;
        }
        public List<GameObject> GetBlues() {
            return blueBlocks;
        }
        public List<GameObject> GetEnvs() {
            return envBlocks;
        }

        /// <summary>
        /// Room column and row of the player, taken from its current dimensions. thePlayer must be
        /// set.
        /// </summary>
        public Vector2 GetPlayerRoomCoords() {
            return new Vector2(FindRoom(false, thePlayer.dimensions.X), FindRoom(true, thePlayer.dimensions.Y));
        }

        /// <summary>
        /// Hands every parsed object to its own room's category list and to that room's
        /// GameObjects. Each trigger goes to its room or to the level. The copies made by
        /// ReturnBlocks go to their neighbouring rooms the same way.
        /// </summary>
        public void PopRooms(Level level) {
            foreach (GameObject rb in GetReds()) {
                rb.AddTo(rb.Room.RedBlocks);
                rb.AddTo(rb.Room.GameObjects);
            }
            foreach (GameObject gb in GetGreens()) {
                gb.AddTo(gb.Room.GreenBlocks);
                gb.AddTo(gb.Room.GameObjects);
            }
            foreach (GameObject bb in GetBlues()) {
                bb.AddTo(bb.Room.BlueBlocks);
                bb.AddTo(bb.Room.GameObjects);
            }
            foreach (GameObject eb in GetEnvs()) {
                eb.AddTo(eb.Room.EnvBlocks);
                eb.AddTo(eb.Room.GameObjects);
            }
            foreach (GameObject go in allTurrets) {
                go.AddTo(go.Room.Enemies);
                go.AddTo(go.Room.GameObjects);
            }
            foreach (GameObject ge in allEnemies) {
                ge.AddTo(ge.Room.Enemies);
                ge.AddTo(ge.Room.GameObjects);
            }

            // Room triggers go to the room the trigger holds. After a colour condition, that is
            // the room of the Remove Blocks location.
            foreach (Trigger<IRoomEffect> trigger in allRoomTriggers) {
                trigger.Room.RoomTriggers.Add(trigger);
            }
            foreach (Trigger<IPlayerEffect> trigger in allPlayerTriggers) {
                level.PlayerTriggers.Add(trigger);
            }
            foreach (Trigger<ILevelEffect> trigger in allLevelTriggers) {
                level.LevelTriggers.Add(trigger);
            }
        }

        /// <summary>
        /// A location rectangle from the file with its ID, name and containing room. ReturnTriggers
        /// looks these up by ID, or builds one from the player for ID -1.
        /// </summary>
        private class ParserLocation {
            public int X;
            public int Y;
            public int WIDTH;
            public int HEIGHT;
            public int ID;
            public string NAME;
            public Room ROOM;
            public ParserLocation(int x, int y, int width, int height, int id, string name, Room room) {
                X = x;
                Y = y;
                WIDTH = width;
                HEIGHT = height;
                ID = id;
                NAME = name;
                ROOM = room;
            }
        }
        /// <summary>
        /// Maps a file coordinate to a room index: y when heightOrNot is true, x otherwise. Values
        /// at or below 0 give 0, values at or past the level's extent give the last index, and
        /// others divide by the room size. For example, y 1250 with rooms 600 high gives 2.
        /// </summary>
        private int FindRoom(bool heightOrNot, int x) {
            if (x <= 0)
                return 0;
            if (heightOrNot) {
                if (x >= myLevel.levHeight)
                    return myLevel.level_size_y - 1;
                else
                    return (x / myLevel.room_height);
            } else {
                if (x >= myLevel.levWidth)
                    return myLevel.level_size_x - 1;
                else
                    return (x / myLevel.room_width);
            }
        }
        private void ReturnLocations() {
            //Goes through each parsed 'location' string, and turns into the appropriate object based on string content
            foreach (string objectString in allObjects) {
                // Only objects whose type is exactly Location count. The name is the first <value>
                // in the object.
                if (objectString.Contains("<type>Location</type>")) {

                    int x = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("<x>") + "<x>".Length,
                        objectString.IndexOf("</x>") - (objectString.IndexOf("<x>") + "<x>".Length)));

                    int y = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("<y>") + "<y>".Length,
                        objectString.IndexOf("</y>") - (objectString.IndexOf("<y>") + "<y>".Length)));

                    int width = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("<width>") + "<width>".Length,
                        objectString.IndexOf("</width>") - (objectString.IndexOf("<width>") + "<width>".Length)));

                    int height = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("<height>") + "<height>".Length,
                        objectString.IndexOf("</height>") - (objectString.IndexOf("<height>") + "<height>".Length)));

                    // The containing room is chosen from the top-left corner alone.
                    Room room = myLevel.GetRooms()[FindRoom(false, x), FindRoom(true, y)];

                    int id = Convert.ToInt32(objectString.Substring(
                        objectString.IndexOf("<id>") + "<id>".Length,
                        objectString.IndexOf("</id>") - (objectString.IndexOf("<id>") + "<id>".Length)));

                    string name = objectString.Substring(
                        objectString.IndexOf("<value>") + "<value>".Length,
                        objectString.IndexOf("</value>") - (objectString.IndexOf("<value>") + "<value>".Length));

                    // Duplicate IDs are all kept; the lookup in ReturnTriggers ends with the last
                    // one in file order.
                    this.allLocations.Add(new ParserLocation(x, y, width, height, id, name, room));
                }
            }
        }
        /// <summary>
        /// Each trigger text has one condition and one action, recognised by their &lt;name&gt;
        /// entries. The condition builds room, level and player triggers with the same test. The
        /// action then adds an effect to one of them and files it in the matching list. A trigger
        /// whose action location cannot be found is dropped.
        /// </summary>
        private void ReturnTriggers() {
            foreach (string entry in this.allTriggers) {
                if (entry.Contains("<trigger>")) {
                    Trigger<IRoomEffect> roomTrigger = null;
                    Trigger<ILevelEffect> levelTrigger = null;
                    Trigger<IPlayerEffect> playerTrigger = null;

                    ParserLocation locationP = null;
                    ParserLocation locationF = null;

                    int indexStop = 0;

                    if (entry.Contains("<name>Player gets to a given location</name>")) {
                        // The value starts TRIGGER_VALUE_SKIP characters after the first
                        // "<name>Location</name>", which belongs to the condition.
                        indexStop = entry.IndexOf("<name>Location</name>") + "<name>Location</name>".Length + TRIGGER_VALUE_SKIP;
                        int searchId = Convert.ToInt32(entry.Substring(indexStop, entry.IndexOf("</value>", indexStop) - indexStop));

                        // ID -1 means the player's own rectangle and room, copied at the moment
                        // the trigger is parsed.
                        if (searchId == -1) {
                            locationP = new ParserLocation(thePlayer.dimensions.X, thePlayer.dimensions.Y, thePlayer.dimensions.Width, thePlayer.dimensions.Height, -1, "PlayerLocation", thePlayer.Room);
                        } else {
                            // The loop has no break, so with duplicate IDs the last match wins.
                            foreach (ParserLocation location in this.allLocations) {
                                if (location.ID == searchId) {
                                    locationP = location;
                                }
                            }
                        }

                        // A trigger whose location is not in the file is left out.
                        if (locationP == null)
                            continue;
                        // All three triggers share the rectangle, so whichever one the action uses
                        // fires on the same area.
                        roomTrigger = Trigger<IRoomEffect>.CreateTrigger(locationP.ROOM, new Rectangle(locationP.X, locationP.Y, locationP.WIDTH, locationP.HEIGHT));
                        levelTrigger = Trigger<ILevelEffect>.CreateTrigger(new Rectangle(locationP.X, locationP.Y, locationP.WIDTH, locationP.HEIGHT));
                        playerTrigger = Trigger<IRoomEffect>.CreateTrigger(thePlayer, new Rectangle(locationP.X, locationP.Y, locationP.WIDTH, locationP.HEIGHT));
                    } else if (entry.Contains("<name>Player becomes a color</name>")) {
                        // The colour name is the first <value> in the trigger. Unknown names give
                        // nullColor.
                        String value = entry.Substring(
                            entry.IndexOf("<value>") + "<value>".Length,
                            entry.IndexOf("</value>") - (entry.IndexOf("<value>") + "<value>".Length));

                        Color col = nullColor;
                        switch (value) {
                            case "Red":
                                col = redColor;
                                break;
                            case "Green":
                                col = greenColor;
                                break;
                            case "Blue":
                                col = blueColor;
                                break;
                            case "Black":
                                col = blackColor;
                                break;
                        }

                        // A colour has no room of its own; Remove Blocks gives the trigger the room of
                        // its location.
                        roomTrigger = Trigger<IRoomEffect>.CreateTrigger((Room)null, col);
                        levelTrigger = Trigger<ILevelEffect>.CreateTrigger(col);
                        playerTrigger = Trigger<IPlayerEffect>.CreateTrigger(thePlayer, col);
                    }

                    // The action checks are separate from the condition checks, and only the first
                    // matching action in this chain is read.
                    if (entry.Contains("<name>Runs a Prism</name>")) {
                        Trigger<IEffect>.AddPrismEffect(playerTrigger, thePlayer, false);
                        allPlayerTriggers.Add(playerTrigger);
                    } else if (entry.Contains("<name>Move Player to a given location</name>")) {
                        int newIndex;
                        // When the condition used a Location entry, the action's location is the
                        // second such entry, found by searching from just past the first one's
                        // value. Otherwise the first entry belongs to the action.
                        if (locationP != null)
                            newIndex = entry.IndexOf("<name>Location</name>", entry.IndexOf("<name>Location</name>") + "<name>Location</name>".Length + TRIGGER_VALUE_SKIP) + "<name>Location</name>".Length + TRIGGER_VALUE_SKIP;
                        else
                            newIndex = entry.IndexOf("<name>Location</name>") + "<name>Location</name>".Length + TRIGGER_VALUE_SKIP;

                        int searchId = Convert.ToInt32(entry.Substring(newIndex, entry.IndexOf("</value>", newIndex) - newIndex));

                        if (searchId == -1) {
                            locationF = new ParserLocation(thePlayer.dimensions.X, thePlayer.dimensions.Y, thePlayer.dimensions.Width, thePlayer.dimensions.Height, -1, "PlayerLocation", thePlayer.Room);
                        } else {
                            foreach (ParserLocation location in this.allLocations) {
                                if (location.ID == searchId) {
                                    locationF = location;
                                }
                            }
                        }
                        if (locationF == null)
                            continue;

                        // The destination is the location's top-left corner in file coordinates.
                        Trigger<IEffect>.AddMovePlayerEffect(playerTrigger, thePlayer, new Vector2(locationF.X, locationF.Y), false);
                        allPlayerTriggers.Add(playerTrigger);
                    }
                    else if (entry.Contains("<name>Remove Blocks</name>")) {
                        int newIndex;
                        if (locationP != null)
                            newIndex = entry.IndexOf("<name>Location</name>", entry.IndexOf("<name>Location</name>") + "<name>Location</name>".Length + TRIGGER_VALUE_SKIP) + "<name>Location</name>".Length + TRIGGER_VALUE_SKIP;
                        else
                            newIndex = entry.IndexOf("<name>Location</name>") + "<name>Location</name>".Length + TRIGGER_VALUE_SKIP;

                        int searchId = Convert.ToInt32(entry.Substring(newIndex, entry.IndexOf("</value>", newIndex) - newIndex));

                        if (searchId == -1) {
                            locationF = new ParserLocation(thePlayer.dimensions.X, thePlayer.dimensions.Y, thePlayer.dimensions.Width, thePlayer.dimensions.Height, -1, "PlayerLocation", thePlayer.Room);
                        } else {
                            foreach (ParserLocation location in this.allLocations) {
                                if (location.ID == searchId) {
                                    locationF = location;
                                }
                            }
                        }
                        if (locationF == null)
                            continue;

                        if (roomTrigger.Room == null)
                            roomTrigger.Room = locationF.ROOM;
                        // Room-scoped removal of the blocks inside the rectangle, attached to the
                        // room trigger.
                        Trigger<IEffect>.AddBlockDeletionEffect(roomTrigger, new Rectangle(locationF.X, locationF.Y, locationF.WIDTH, locationF.HEIGHT), locationF.ROOM, false);
                        allRoomTriggers.Add(roomTrigger);
                    } else if (entry.Contains("<name>Remove Blocks Permanently</name>")) {
                        int newIndex;
                        if (locationP != null)
                            newIndex = entry.IndexOf("<name>Location</name>", entry.IndexOf("<name>Location</name>") + "<name>Location</name>".Length + TRIGGER_VALUE_SKIP) + "<name>Location</name>".Length + TRIGGER_VALUE_SKIP;
                        else
                            newIndex = entry.IndexOf("<name>Location</name>") + "<name>Location</name>".Length + TRIGGER_VALUE_SKIP;

                        int searchId = Convert.ToInt32(entry.Substring(newIndex, entry.IndexOf("</value>", newIndex) - newIndex));

                        if (searchId == -1) {
                            locationF = new ParserLocation(thePlayer.dimensions.X, thePlayer.dimensions.Y, thePlayer.dimensions.Width, thePlayer.dimensions.Height, -1, "PlayerLocation", thePlayer.Room);
                        } else {
                            foreach (ParserLocation location in this.allLocations) {
                                if (location.ID == searchId) {
                                    locationF = location;
                                }
                            }
                        }
                        if (locationF == null)
                            continue;

                        // Permanent removal is attached to the level trigger instead of the room
                        // trigger.
                        Trigger<IEffect>.AddBlockDeletionEffect(levelTrigger, new Rectangle(locationF.X, locationF.Y, locationF.WIDTH, locationF.HEIGHT), locationF.ROOM);
                        allLevelTriggers.Add(levelTrigger);
                    } else if (entry.Contains("<name>Set Player Physics</name>")) {
                        int valueIndex = entry.IndexOf("<name>Set Player Physics</name>");
                        float value = 0;
                        Player.Attribute attribute = Player.Attribute.MOVEMENT_SPEED;

                        // Reads the next four values after the action's name, in a fixed order:
                        // movement speed, jump speed, max speed, drag. Each adds one attribute
                        // effect to the same player trigger.
                        for (int i = 0; i < 4; i++) {
                            valueIndex = entry.IndexOf("<value>", valueIndex) + "<value>".Length;
                            value = (float)Convert.ToDouble(entry.Substring(valueIndex, entry.IndexOf("</value>", valueIndex) - valueIndex));
                            switch (i) {
                                case 0:
                                    attribute = Player.Attribute.MOVEMENT_SPEED;
                                    break;
                                case 1:
                                    attribute = Player.Attribute.JUMP_SPEED;
                                    break;
                                case 2:
                                    attribute = Player.Attribute.MAX_SPEED;
                                    break;
                                case 3:
                                    attribute = Player.Attribute.DRAG;
                                    break;
                            }

                            Trigger<IPlayerEffect>.AddSetAttributeEffect(playerTrigger, thePlayer, attribute, value, false);
                        }

                        allPlayerTriggers.Add(playerTrigger);
                    } else if (entry.Contains("<name>Kill the player</name>")) {
                        // The kill effect reads no values from the trigger text.
                        Trigger<IPlayerEffect>.AddKillEffect(playerTrigger, thePlayer, false);
                        allPlayerTriggers.Add(playerTrigger);
                    }
                }
            }
        }
    }
}
