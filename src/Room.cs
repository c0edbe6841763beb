using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spalva
{
    /// <summary>
    /// The Room calss represents a room within a given level. It possesses information about which
    /// objects are inside of it and the size and shape of the room. It also handles handling the updating
    /// of the objects in the room and the movement of the player within the room.
    /// </summary>
    public class Room
    {
        /// <summary>
        /// The default speed of movement for the player in the room.
        /// </summary>
        private const int PLAYER_MOVE_SPEED = 10;

        /// <summary>
        /// The default alpha value for translucent images.
        /// </summary>
        private const byte BGALPHA = 200;

        /// <summary>
        /// Whether the room is active (the room that the player is within)
        /// </summary>
        public bool active;

        /// <summary>
        /// The Red Blocks within the room.
        /// </summary>
        public ICollection<GameObject> RedBlocks { get; set; }

        /// <summary>
        /// The Blue Blocks within the room.
        /// </summary>
        public ICollection<GameObject> BlueBlocks { get; set; }

        /// <summary>
        /// The Green Blocks within the room.
        /// </summary>
        public ICollection<GameObject> GreenBlocks { get; set; }

        /// <summary>
        /// The nondestructible blocks within the room.
        /// </summary>
        public ICollection<GameObject> EnvBlocks { get; set; }

        /// <summary>
        /// Blocks that players can move up through.
        /// </summary>
        public ICollection<GameObject> PlatformBlocks { get; set; }

        /// <summary>
        /// All of the enemies in the room.
        /// </summary>
        public ICollection<GameObject> Enemies { get; set; }

        /// <summary>
        /// All other objects within a room 
        /// </summary>
        public ICollection<GameObject> GameObjects { get; set; }

        /// <summary>
        /// Static textures added to the background of the room for for cosmetic purposes.
        /// </summary>
        public List<Texture2D> StaticTextures { get; set; }

        /// <summary>
        /// Locations for the above static textures.
        /// </summary>
        public List<Vector2> TextureLocations { get; set; }

        /// <summary>
        /// The current background color of the room.
        /// </summary>
        public Color backgroundColor = new Microsoft.Xna.Framework.Graphics.Color(128, 128, 128);

        /// <summary>
        /// Gets and Sets the X-Y location of the room within its parent level room in terms of
        /// units of the room Width and room Height 
        /// </summary>
        public Vector2 position;

        public int objectCount;

        /// <summary>
        /// Grid holding all game objects in the room.
        /// </summary>
        public Grid Grid { get; set; }

        /// <summary>
        /// Grid's bounds upon this room.
        /// </summary>
        public Rectangle Bounds { get; set; }

        /// <summary>
        /// A queue of objects to be removed from the room. 
        /// </summary>
        Queue<GameObject> toDelete;

        /// <summary>
        /// An IEnumerable of objects to be drawn on layer 0
        /// </summary>
        IEnumerable<GameObject> layer0;

        /// <summary>
        /// An IEnumerable of objects to be drawn on layer 1
        /// </summary>
        IEnumerable<GameObject> layer1;

        /// <summary>
        /// The FOV of the player-- the section of the level that is being drawn on the Screen
        /// at given moment.
        /// </summary>
        public Rectangle FOV
        {
            get
            {
                return level.FOV;
            }
            set
            {
                level.FOV = value;
            }
        }

        /// <summary>
        /// A Texture2D to represent the default background texture for a room.
        /// </summary>
        public static Texture2D BackGround { get; set; }

        /// <summary>
        /// A Texture2D to represent a translucent background texture for a room.
        /// </summary>
        public static Texture2D BackGroundTrans { get; set; }

        /// <summary>
        /// This value is true if the player will be moving from where he/she currently is to where he/she will enter
        /// the room after entering it from another room.
        /// </summary>
        public bool movePlayer;

        /// <summary>
        /// The destination of the player as he/she moves to a point in this room from a point outside of it.
        /// </summary>
        public Vector2 playerDest = new Vector2();

        /// <summary>
        /// Boolean value indicating whether the function MovePlayer has been called by some outside element. 
        /// This value is used to better track movement of the player from one room to another.
        /// </summary>
        private bool roomChange;

        ///<summary>
        /// A reference to the engine object running this room.
        /// </summary>
        private Engine game;

        ///<summary>
        /// Returns a reference to the engine object running this room.
        ///</summary>
        public Engine Game
        {
            get
            {
                return game;
            }
        }

        /// <summary>
        /// The level to which this room belongs.
        /// </summary>
        public Level level;

        /// <summary>
        /// The room's height in blocks.
        /// </summary>
        public int height;

        /// <summary>
        /// The room's width in blocks.
        /// </summary>
        public int width;

        /// <summary>
        /// The height of each block in the room.
        /// </summary>
        public int blockHeight;

        /// <summary>
        /// The width of each block in the room.
        /// </summary>
        public int blockWidth;

        /// <summary>
        /// The amount the blocks are scaled from their original texture to
        /// fit into the room.
        /// </summary>
        public float blockScale;

        /// <summary>
        /// The target size of the blocks in the level.
        /// </summary>
        private int targetBlockSize = Level.TARGET_BLOCK_SIZE;

        ///<summary>
        /// The player in the room, or null if the player is not in the room.
        ///</summary>
        public Player player;

        /// <summary>
        /// A collection of all trigger presets that will run on an interval basis
        /// in this room.
        /// </summary>
        public ICollection<Trigger<IRoomEffect>> RoomTriggers { get; set; }

        /// <summary>
        /// An object to be destroyed before the next update.
        /// </summary>
        public void QueueToDestroy(GameObject o)
        {
            toDelete.Enqueue(o);
        }

        /// <summary>
        /// Uses the current window size & the width of the FOV to determine a scale for drawing.
        /// </summary>
        public float Scale()
        {
            // This is the ratio of window pixels to world units across the field of view. With an
            // 800-pixel-wide window and a 400-wide FOV, everything is drawn at twice its world
            // size.
            return (float)game.Window.ClientBounds.Width / (float)FOV.Width;
        }

        public void SetBounds(int width, int height)
        {
            // Converts the room's grid position into world coordinates by multiplying by the room
            // size. Each room is exactly one room-width wide and one room-height tall, so room
            // (2,1) with a 400x300 size starts at (800,300).
            Bounds = new Rectangle((int)position.X * width, (int)position.Y * height, width, height);
        }

        /// <summary>
        /// Constructs a new room with the specified game and location, with everything else null.
        /// </summary>
        /// <param name="level">The level to which the room belongs.</param>
        /// <param name="game">The game in which to construct the room.</param>
        /// <param name="position">The location of the room.</param>
        public Room(Level level, Microsoft.Xna.Framework.Game game, Vector2 position)
        {
            this.position = position;
            this.level = level;
            RedBlocks = new List<GameObject>();
            BlueBlocks = new List<GameObject>();
            GreenBlocks = new List<GameObject>();
            EnvBlocks = new List<GameObject>();
            PlatformBlocks = new List<GameObject>();
            GameObjects = new List<GameObject>();
            Enemies = new List<GameObject>();
            StaticTextures = new List<Texture2D>();
            TextureLocations = new List<Vector2>();
            this.game = (Engine)game;
            this.toDelete = new Queue<GameObject>();
            this.blockHeight = targetBlockSize;
            this.blockWidth = targetBlockSize;
            // Block size starts at the 25-unit target. Enter passes these values to the new Grid
            // as its cell size.
            this.RoomTriggers = new LinkedList<Trigger<IRoomEffect>>();
        }

        ///<summary>
        /// Sets room variables to make player move to the wanted location.
        ///</summary>
        public void MovePlayer(Vector2 dest)
        {
            playerDest = dest;
            movePlayer = true;
            // Vertical velocity is zeroed so that speed gathered from falling does not carry into
            // the scripted walk.
            player.velocity.Y = 0;
        }

        ///<summary>
        /// Given a rectangle, destroys all blocks within the rectangle in this room.
        ///</summary>
        public void DeleteBlocks(Rectangle loc)
        {
            if (Grid != null)
            {
                // Layers 0 to 2 are the only layers that rebuildGrid ever fills.
                for (int layer = 0; layer < 3; layer++)
                {
                    foreach(GameObject o in Grid.InView(loc, layer))
                    {
                        //if it is an enemy it cannot be destroyed by SmartErase.
                        if (!(o is Enemy))
                        {
                            DeleteObject(loc, o);
                        }
                    }
                }
            }
            else
            {
                // An inactive copy at the player's position forwards the erase to the live room,
                // so the room actually being played changes as well.
                if (!active && position.Equals(level.PlayerRoom.position))
                {
                    level.PlayerRoom.DeleteBlocks(loc);
                }
                foreach (GameObject o in GameObjects)
                {
                    //if it is an enemy it cannot be destroyed by SmartErase.
                    if (!(o is Enemy))
                    {
                        DeleteObject(loc, o);
                    }
                }
            }
        }

        private void DeleteObject(Rectangle loc, GameObject o)
        {
            // Only objects that overlap the rectangle are queued. Nothing is destroyed until
            // DestroyQueue runs.
            if (o.dimensions.Intersects(loc))
            {
                QueueToDestroy(o);
            }
        }

        /// <summary>
        /// Updates the room for a given time's worth and keyboard state, notifying the player, updating the player, and destroying necessary objects.
        /// </summary>
        /// <param name="time">The time that has passed since the last update.</param>
        /// <param name="ks">The current keyboard state being polled.</param>
        public void Update(GameTime time, KeyboardState ks)
        {
            if (movePlayer)
            {
                // This is the offset from the player's corner to the destination, not a position.
                Vector2 dest = playerDest - new Vector2(player.dimensions.X, player.dimensions.Y);
                // When the player is within one step of the destination, it snaps there exactly.
                // Without the snap, the player would step past the destination each frame and
                // never reach it.
                if (dest.Length() < PLAYER_MOVE_SPEED)
                {
                    player.dimensions.X = (int)this.playerDest.X;
                    player.dimensions.Y = (int)this.playerDest.Y;
                    if (roomChange)
                    {
                        // Entry stats are recorded only when the walk began in another room and
                        // was handed over here.
                        level.SetEnterStats();
                    }
                    movePlayer = false;
                    roomChange = false;
                    rebuildGrid();
                    // While the player is being moved, input, triggers and object updates are all
                    // skipped for the frame.
                    return;
                }
                else
                {
                    // Normalizing and scaling gives one step of PLAYER_MOVE_SPEED toward the
                    // target. For example, an offset of (30,40) becomes a step of (6,8).
                    dest.Normalize();
                    dest *= PLAYER_MOVE_SPEED;
                    player.dimensions.X += (int)dest.X;
                    player.dimensions.Y += (int)dest.Y;
                    rebuildGrid();
                    //adding player enter in order to set color stuff correctly for when player hits a color object, without changing color.
                    player.Enter();
                    // If the player leaves this room's bounds partway through the walk, a copy of
                    // the room under the player is entered. The walk is then continued there
                    // toward the same destination.
                    if (!this.Bounds.Intersects(player.dimensions))
                    {
                        //find the new room.
                        level.GetRooms()[level.FindRoomX(player.dimensions.X), level.FindRoomY(player.dimensions.Y)].Enter(player);
                        player.Room = level.PlayerRoom;
                        level.PlayerRoom.MovePlayer(playerDest);
                        level.PlayerRoom.roomChange = true;
                    }
                    return;
                }
            }
            if (ks.IsKeyDown(Keys.Escape))
            {
                this.Game.Exit();
            }

            //background color-changing business
            if (ks.IsKeyDown(player.keymap.Color1))
            {
                this.backgroundColor = level.color1;
            }
            else if (ks.IsKeyDown(player.keymap.Color2))
            {
                this.backgroundColor = level.color2;
            }
            else if (ks.IsKeyDown(player.keymap.Color3))
            {
                this.backgroundColor = level.color3;
            }

            // The grid is rebuilt after a color change so that collision layers follow the new
            // background.
            rebuildGrid();

            foreach (Trigger<IRoomEffect> roomTrigger in RoomTriggers)
            {
                roomTrigger.Test(this.player);
            }

            // Each object starts its own falling check with a list holding only itself. Every
            // object returned by the check is set to fall at its fallRate.
            ICollection<GameObject> test;
            foreach (GameObject o in GameObjects)
            {
                test = new List<GameObject>();
                test.Add(o);
                ICollection<GameObject> fellObjects = o.setFalling(test);
                if (fellObjects != null)
                {
                    foreach (GameObject g in fellObjects)
                    {
                        g.velocity.Y = g.fallRate;
                        g.fellSet = true;
                    }
                }
            }

            foreach (GameObject o in GameObjects)
            {
                // The player is skipped here and updated last. This means it sees every other
                // object's new state.
                if (!o.Equals(player))
                {
                    o.Update(time, ks);
                }
            }
            player.Update(time, ks);
            // Deletions are applied only after all updates, so none of the collections is changed
            // while it is being looped over.
            DestroyQueue();
        }

        ///<summary>
        /// Rebuilds the grid to ensure that it is up to date. Be sure to call when moving, adding, or deleting an object,
        /// and when the background color changes.
        ///</summary>
        public void rebuildGrid()
        {
            // The grid must be emptied first, or objects would be listed twice after every
            // rebuild.
            Grid.Clear();
            //red blocks go in layer 0, unless in a red room, when they go in layer 2.
            if (!(backgroundColor == Color.Red))
            {
                Grid.Add(RedBlocks, 0);
            }
            else
            {
                Grid.Add(RedBlocks, 2);
            }
            //blue blocks go in layer 0, unless in a blue room, when they go in layer 2.
            if (!(backgroundColor == Color.Blue))
            {
                Grid.Add(BlueBlocks, 0);
            }
            else
            {
                Grid.Add(BlueBlocks, 2);
            }
            //same for green blocks.
            if (!(backgroundColor == Color.Green))
            {
                Grid.Add(GreenBlocks, 0);
            }
            else
            {
                Grid.Add(GreenBlocks, 2);
            }
            //all env blocks go in layer 1.
            Grid.Add(EnvBlocks, 1);

            //platform blocks go in layer 1 as well.
            Grid.Add(PlatformBlocks, 1);

            //enemies of the background color go in layer 2, all others in layer 0.
            foreach (Enemy e in Enemies)
            {
                if (backgroundColor.Equals(e.color))//ie same color
                {
                    Grid.Add(e, 2);
                }
                else
                {
                    Grid.Add(e, 0);
                }
            }

            // The player is null in rooms it is not in, so it is added only when present.
            if (player != null)
            {
                Grid.Add(player, 1);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            //background
            //////////////////////
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);

            //background is in world coords, so we draw it by comparing that to the FOV.
            spriteBatch.Draw(BackGround, new Rectangle((int)((Bounds.X - FOV.X) * this.Scale()), (int)((Bounds.Y - FOV.Y) * this.Scale()), (int)(Bounds.Width * this.Scale()), (int)(Bounds.Height * this.Scale())), backgroundColor);

            spriteBatch.End();

            //transparent background.
            //////////////////////
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            //background is in world coords, so we draw it by comparing that to the FOV.
            if (BackGroundTrans != null)
                spriteBatch.Draw(BackGroundTrans, new Rectangle((int)((Bounds.X - FOV.X) * this.Scale()), (int)((Bounds.Y - FOV.Y) * this.Scale()), (int)(Bounds.Width * this.Scale()), (int)(Bounds.Height * this.Scale())), Color.White);

            spriteBatch.End();

            //extra textures:
            /////////////////
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            int counter = 0;
            foreach (Texture2D t in StaticTextures)
            {
                // TextureLocations must keep the same order and count as StaticTextures. A missing
                // location throws an exception here.
                Vector2 temp = TextureLocations[counter];
                //background is in world coords, so we draw it by comparing that to the FOV.
                spriteBatch.Draw(t, new Rectangle((int)((temp.X - FOV.Left) * this.Scale()), (int)((temp.Y - FOV.Top) * this.Scale()), (int)(t.Width * this.Scale()), (int)(t.Height * this.Scale())), Color.White);
                counter++;
            }

            spriteBatch.End();

            //get draw lists for blocks, etc.
            layer0 = Grid.InView(FOV, 0);
            layer1 = Grid.InView(FOV, 1);

            //enemy bullets! Background layer 1
            /////////////////////////////
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            foreach (Enemy e in Enemies)
            {
                e.DrawBullets(1, spriteBatch);
                e.DrawBullets(3, spriteBatch);
            }
            spriteBatch.End();

            //block masks. Background gm-lo layer 0.
            /////////////////////
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
            // The block masks are chosen by level.color1, color3 and color2, while the grid layers
            // are chosen by Color.Red, Blue and Green. A level's colors must match the grid's
            // colors for the two to agree.
            if (!(backgroundColor == level.color1))
            {
                foreach (ColoredBlock b in RedBlocks)
                {
                    if (b.defaultMask)
                    {
                        b.DrawLayer(1, spriteBatch);
                    }
                }
            }
            if (!(backgroundColor == level.color3))
            {
                foreach (ColoredBlock b in BlueBlocks)
                {
                    if (b.defaultMask)
                    {
                        b.DrawLayer(1, spriteBatch);
                    }
                }
            }
            if (!(backgroundColor == level.color2))
            {
                foreach (ColoredBlock b in GreenBlocks)
                {
                    if (b.defaultMask)
                    {
                        b.DrawLayer(1, spriteBatch);
                    }
                }
            }
            spriteBatch.End();
            //blocks background layer 0
            //////////////////
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // Grid.InView can return the same object more than once, for example when it spans
            // several cells. The set makes sure each object is drawn once per pass.
            ICollection<GameObject> copiedObjects = new HashSet<GameObject>();
            foreach (GameObject o in layer0)
            {
                if (!copiedObjects.Contains(o))
                {
                    copiedObjects.Add(o);
                    if (!o.defaultMask)
                    {
                        o.DrawLayer(1, spriteBatch);
                    }
                }
            }
            spriteBatch.End();
            //blocks background masks layer 0
            /////////////////
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
            copiedObjects = new HashSet<GameObject>();
            foreach (GameObject o in layer0)
            {
                if (!copiedObjects.Contains(o))
                {
                    copiedObjects.Add(o);
                    o.DrawLayer(2, spriteBatch);


                }
            }
            spriteBatch.End();

            //blocks background style layer 0
            //////////////////////
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            copiedObjects = new HashSet<GameObject>();
            foreach (GameObject o in layer0)
            {
                if (!copiedObjects.Contains(o))
                {
                    copiedObjects.Add(o);
                    o.DrawLayer(3, spriteBatch);
                }
            }

            copiedObjects = new HashSet<GameObject>();
            foreach (GameObject o in Grid.InView(FOV, 2))
            {
                if (!copiedObjects.Contains(o))
                {
                    copiedObjects.Add(o);
                    o.DrawLayer(3, spriteBatch);


                }
            }


            //blocks gm-hi layer 1
            ////////////////////// Player comes after. including enemies here as well.
            copiedObjects = new HashSet<GameObject>();
            foreach (GameObject o in layer1)
            {
                if (!copiedObjects.Contains(o))
                {
                    copiedObjects.Add(o);
                    // Objects with this exact near-black color are drawn with their style layer
                    // instead of layer 1.
                    if (!o.color.Equals(new Color(0.01f, 0.01f, 0.01f, 0.01f)))
                    {
                        o.DrawLayer(1, spriteBatch);
                    }
                    else
                    {
                        o.DrawLayer(3, spriteBatch);
                    }
                }
            }
            //player layers 2-4 after background.

            player.DrawLayer(2, spriteBatch);
            player.DrawLayer(3, spriteBatch);
            player.DrawLayer(4, spriteBatch);


            spriteBatch.End();
        }

        ///<summary>
        /// Adds clones of the collection to add to another collection and to destroy, and additionally adds them to 
        /// a GameObjects collection in another room if specified.
        ///</summary>
        private void cloneAll(ICollection<GameObject> s, ICollection<GameObject> t, Room r, bool toGO)
        {
            GameObject clone;
            foreach (GameObject o in s)
            {
                // Each object is cloned, so changes in the live room never reach the room's stored
                // contents.
                clone = o.Clone();
                clone.AddTo(t);
                if (toGO)
                {
                    clone.AddTo(r.GameObjects);
                }
            }
        }

        /// <summary>
        /// Destroys all of the objects in the Room's delete queue.
        /// </summary>
        public void DestroyQueue()
        {
            while (toDelete.Count > 0)
            {
                // Destroy is left to each object to remove itself from its collections.
                toDelete.Dequeue().Destroy();
            }
        }

        ///<summary>
        /// Makes another room in the same position as this one, copying contents.
        ///</summary>
        public void Enter(Player player)
        {
            // Entering a room builds a fresh copy to play in. The stored room stays as the
            // template, so each entry starts from that template again.
            Room temp = new Room(level, this.game, this.position);
            temp.SetBounds(Bounds.Width, Bounds.Height);
            level.tempFOV = level.FOV;
            // The zoom is saved before the room is attached and restored right after.
            int zoom = player.Zoom;
            temp.active = true;
            level.PlayerRoom = temp;
            player.Room = temp;
            temp.player = player;
            player.Zoom = zoom;
            player.AddTo(temp.GameObjects);
            player.Enter();
            // With no earlier room, the view zooms to the room's full width. Otherwise the FOV is
            // swapped from the previous room.
            if (level.tempRoom != null)
                level.FOVSwap();
            else
            {
                player.Zoom = temp.Bounds.Width;
            }
            cloneAll(RedBlocks, temp.RedBlocks, temp, true);
            cloneAll(GreenBlocks, temp.GreenBlocks, temp, true);
            cloneAll(BlueBlocks, temp.BlueBlocks, temp, true);
            cloneAll(EnvBlocks, temp.EnvBlocks, temp, true);
            cloneAll(PlatformBlocks, temp.PlatformBlocks, temp, true);
            cloneAll(Enemies, temp.Enemies, temp, true);
            foreach (Texture2D t in StaticTextures)
            {
                temp.StaticTextures.Add(t);
            }
            foreach (Vector2 v in TextureLocations)
            {
                temp.TextureLocations.Add(v);
            }
            foreach (Trigger<IRoomEffect> roomTrigger in RoomTriggers)
            {
                temp.RoomTriggers.Add(Trigger<IRoomEffect>.Clone(roomTrigger));
            }

            // The grid has three layers, which matches layers 0 to 2 used by rebuildGrid.
            temp.Grid = new Grid(this.Bounds, blockWidth, blockHeight, 3);
            temp.rebuildGrid();
        }
    }
}
