/*
 * Builds a grid of rooms from a parsed level file and runs the room the player is in. On each
 * update it either slides the view FOV toward tempFOV until a room change finishes, or updates the
 * current room, tests the triggers, moves the player into whichever room now holds them, and
 * restores the entry snapshot on a reset. PlayerRoom, the enter stats and the resetRoom flag are
 * shared by Kill, SetEnterStats and Update, and holding K fades in a controls overlay.
 */
namespace Spalva
{
	using System;
	using System.Collections.Generic;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Content;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;

	public class Level : GameState
	{
		/// <summary>
		/// During a room change, FOV moves twice this many pixels per update.
		/// </summary>
		private const int ROOM_CHANGE_SPEED = 10;
		public int level_size_x;
		public int level_size_y;
		public int room_width;
		public int room_height;
		public int levWidth;
		public int levHeight;
		public static int TARGET_BLOCK_SIZE = 25;
		Rectangle bounds;
		Room[,] rooms;
		Engine myEngine;
		Game myGame;
		Player player;
		Vector2 RoomEnterPos;
		Color RoomEnterColor;
		/// <summary>
		/// Player color flags saved on entering a room and put back when the room is reset.
		/// </summary>
		bool eRed, eGreen, eBlue, resetRoom;
		public ICollection<Trigger<ILevelEffect>> LevelTriggers { get; set;}
		public ICollection<Trigger<IPlayerEffect>> PlayerTriggers {get; set;}
		/// <summary>
		/// Rises while K is held and falls after it is released, staying between 0 and TIMER_MAX;
		/// it sets the overlay's brightness.
		/// </summary>
		int keyTimer;
		private static int TIMER_MAX = 10;
		private XMLParser parser;
		Texture2D aText;
		Texture2D sText;
		Texture2D dText;
		Texture2D frameText;
		Texture2D zoompanText;
		Texture2D zoompanaltText;
		Texture2D controlText;
		public Texture2D defaultmask;
		public GameTime gt;
		private Room proom;
		public Room tempRoom;

		/// <summary>
		/// The level's room currently being manipulated.  Useful for level editor.
		/// </summary>
		public override Room PlayerRoom
		{
			// tempRoom takes precedence while a room change is in progress.
			get
			{
				if(tempRoom != null) {
					return tempRoom;
				}else{
					return proom;
				}
			}
			set {
				// Only the first non-null value becomes proom; every later value, null included,
				// goes to tempRoom, and Update promotes it once the view arrives.
				if(proom == null && value != null){
					proom = value;
				}else{
					tempRoom = value;
				}
			}
		}

		public void Kill() 
		{
			// Takes effect on the next Update, which moves the player back to where they entered
			// the room.
			resetRoom = true;
		}

		/// <summary>
		/// Snapshot of position, color and color flags that a room reset restores.
		/// </summary>
		public void SetEnterStats() 
		{
			eRed = player.red;
			eBlue = player.blue;
			eGreen = player.green;
			RoomEnterPos = new Vector2(player.dimensions.X, player.dimensions.Y);
			RoomEnterColor = player.color;
		}

		public float gravity = 0.5f;
		public Color color1 = Color.Red;
		public Color color2 = Color.Green;
		public Color color3 = Color.Blue;

		#region Constructor for File
		public Level(Engine engine, Game game, SpriteFont CSFont, Texture2D[] death, Texture2D[] enemy, Texture2D[][] pushing, Texture2D[][] jumping, Texture2D[][] running, Texture2D[][] standing, Texture2D[] coloredTex, Texture2D[] envTex, Texture2D aKey, Texture2D sKey, Texture2D dKey, Texture2D frame, Texture2D zoompan, Texture2D phot, Texture2D zoomalt, Texture2D controls, ContentManager manager, GraphicsDevice graphics, Texture2D[] rotTurret, Texture2D[] bullet, Texture2D defaultmask)
		{
			myGame = game;
			myEngine = engine;
			System.IO.FileStream stream = null;
			try {
				stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			}
			catch (System.IO.FileNotFoundException) {
				// A missing level file falls back to Broken.slv.
				stream = new System.IO.FileStream("Broken.slv", System.IO.FileMode.Open, System.IO.FileAccess.Read);
			}
			parser = new XMLParser(stream, TARGET_BLOCK_SIZE, this, CSFont, death, enemy, pushing, jumping, running, standing, coloredTex, envTex, rotTurret, bullet, defaultmask, manager, graphics);
			LevelTriggers = new LinkedList<Trigger<ILevelEffect>>();
			PlayerTriggers = new LinkedList<Trigger<IPlayerEffect>>();
			parser.SetStats();
			room_width = parser.GetRoomWidth();
			room_height = parser.GetRoomHeight();

			gravity = parser.GetGravity();

			// Integer division drops a partial room: a level 2400 wide with rooms 800 wide gives 3
			// columns, and 2500 would still give 3.
			level_size_y = parser.GetLevelHeight() / room_height;
			level_size_x = parser.GetLevelWidth() / room_width;

			// Recomputed from whole rooms, so levWidth is a multiple of room_width.
			levWidth = room_width * level_size_x;
			levHeight = room_height * level_size_y;

			rooms = new Room[level_size_x, level_size_y];

			for (int i = 0; i < level_size_x; i++)
			{
				for (int j = 0; j < level_size_y; j++)
				{
					rooms[i, j] = new Room(this, myGame, new Vector2(i, j));
				}
			}

			for (int i = 0; i < level_size_x; i++)
			{
				for (int j = 0; j < level_size_y; j++)
				{
					rooms[i, j].SetBounds(room_width, room_height);
				}
			}

			// The parser steps run in this order, and afterwards the player enters the room whose
			// coordinates the file gives.
			parser.FillLists();
			parser.SetPlayer();

			player = parser.thePlayer;

			parser.FillTriggers();

			parser.PopRooms(this);

			rooms[(int)parser.GetPlayerRoomCoords().X, (int)parser.GetPlayerRoomCoords().Y].Enter(player);

			SetEnterStats();
			// Whole-level rectangle starting at the first room's corner; when the player leaves
			// it, Update moves on to the next level.
			bounds = new Rectangle(rooms[0, 0].Bounds.X, rooms[0, 0].Bounds.Y, rooms[0, 0].Bounds.Width * level_size_x, rooms[0, 0].Bounds.Height * level_size_y);

			aText = aKey;
			sText = sKey;
			dText = dKey;
			frameText = frame;
			zoompanText = zoompan;
			zoompanaltText = zoomalt;
			controlText = controls;

			string background = parser.GetBackground();

			parser.GetCutScene(engine, this, graphics);
			
			try {
				Room.BackGround = Texture2D.FromFile(graphics, background);
			}catch(Exception e) {
				e.ToString();
			}
			// Strips the last four characters and appends a suffix, so sky.png leads to
			// sky-transparent.png.
			background = background == null ? null : background.Substring(0, background.Length - 4);
			try {
				Room.BackGroundTrans = Texture2D.FromFile(graphics, background + "-transparent.png");
			}
			catch(Exception e) {
				e.ToString();
			}
			this.defaultmask = defaultmask;
		}
		#endregion

		public void FOVSwap() {
			Rectangle t = FOV;
			FOV = tempFOV;
			tempFOV = t;
		}

		public Rectangle FOV;
		public Rectangle tempFOV;
		#region Constructor for hard-coded levels


		public Level(Engine engine, Game game, SpriteFont CSFont, Texture2D[] death, Texture2D[] enemy, Texture2D[][] pushing, Texture2D[][] jumping, Texture2D[][] running, Texture2D[][] standing,  Texture2D[] rotTurret, Texture2D[] bullet, Texture2D defaultmask, 
							Texture2D[] coloredTex, Texture2D[] envTex, Texture2D aKey, Texture2D sKey, Texture2D dKey, Texture2D frame, Texture2D zoompan,
							Texture2D phot, Texture2D zoomalt, ContentManager manager, GraphicsDevice graphics, float GRAVITY)
		{
			myGame = game;
			myEngine = engine;
			gravity = GRAVITY;
			// Here a missing file throws instead of falling back, gravity comes from the argument,
			// the player is the first the parser returns, and no triggers are filled.
			System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			LevelTriggers = new LinkedList<Trigger<ILevelEffect>>();
			PlayerTriggers = new LinkedList<Trigger<IPlayerEffect>>();
			parser = new XMLParser(stream, TARGET_BLOCK_SIZE, this, CSFont, death, enemy, pushing, jumping, running, standing, coloredTex, envTex, rotTurret, bullet, defaultmask, manager, graphics);
			parser.SetStats();
			room_width = parser.GetRoomWidth();
			room_height = parser.GetRoomHeight();

			level_size_y = parser.GetLevelHeight() / room_height;
			level_size_x = parser.GetLevelWidth() / room_width;

			rooms = new Room[level_size_x, level_size_y];

			for (int i = 0; i < level_size_x; i++)
			{
				for (int j = 0; j < level_size_y; j++)
				{
					rooms[i, j] = new Room(this, myGame, new Vector2(i, j));
				}
			}

			parser.FillLists();

			for (int i = 0; i < level_size_x; i++)
			{
				for (int j = 0; j < level_size_y; j++)
				{
					rooms[i, j].SetBounds(room_width, room_height);
				}
			}

			levWidth = room_width * level_size_x;
			levHeight = room_height * level_size_y;

			player = parser.ReturnPlayers()[0];

			parser.PopRooms(this);

			rooms[(int)parser.GetPlayerRoomCoords().X, (int)parser.GetPlayerRoomCoords().Y].Enter(player);

			SetEnterStats();
			bounds = new Rectangle(rooms[0, 0].Bounds.X, rooms[0, 0].Bounds.Y, rooms[0, 0].Bounds.Width * level_size_x, rooms[0, 0].Bounds.Height * level_size_y);

			aText = aKey;
			sText = sKey;
			dText = dKey;
			frameText = frame;
			zoompanText = zoompan;
			zoompanaltText = zoomalt;
			// The controls overlay is loaded from content rather than passed in.
			controlText = manager.Load<Texture2D>("images\\Controls");
			string background = parser.GetBackground();
			parser.GetCutScene(engine, this, graphics);
			try {
				Room.BackGround = Texture2D.FromFile(graphics, background);
			}catch(System.IO.FileNotFoundException e) {
				e.ToString();
			}catch(ArgumentNullException e) {
				e.ToString();
			}catch(System.IO.DirectoryNotFoundException e) {
				e.ToString();
			}

			// As in the file constructor, a level with no background is skipped.
			background = background == null ? null : background.Substring(0,background.Length-4);
			try {
				Room.BackGroundTrans = Texture2D.FromFile(graphics, background + "-transparent.png");
			}catch(System.IO.FileNotFoundException e) {
				e.ToString();
			}catch(ArgumentNullException e) {
				e.ToString();
			}catch(System.IO.DirectoryNotFoundException e) {
				e.ToString();
			}

		}
		#endregion

		public Room[,] GetRooms()
		{
			return rooms;
		}

		/// <summary>
		/// Allows the GameScreen to draw objects that are associated with the level.  Passes the SpriteBatch
		/// to the room to draw all objects in the room.  
		/// </summary>
		/// <param name="sprites">The spritebatch being used to draw objects in the game screen</param>
		public override void Draw(SpriteBatch sprites)
		{
			// The old room is drawn first, and during a change the incoming room is drawn over it.
			proom.Draw(sprites);
			if(tempRoom != null) {
				tempRoom.Draw(sprites);
			}
			DisplayKeys(sprites, keyTimer);
		}
		/// <summary>
		/// Allows the game component to update itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		public override void Update(GameTime gameTime, KeyboardState keys)
		{
			if (!myEngine.paused)
			{
				if (tempRoom != null) {
					// Closes the X gap first, then Y, 20 pixels per step: with tempFOV.X at 100
					// and FOV.X at 40, FOV.X goes to 60, 80, then 100, and once both gaps are
					// under 20 the target room becomes proom.
					if(Math.Abs(tempFOV.X - FOV.X) < ROOM_CHANGE_SPEED*2) {
						if(Math.Abs(tempFOV.Y - FOV.Y) < ROOM_CHANGE_SPEED*2) {
							proom = tempRoom;
							tempRoom = null;
						} else {
							if(tempFOV.Y - FOV.Y < ROOM_CHANGE_SPEED) {
								FOV.Y = FOV.Y - ROOM_CHANGE_SPEED*2;
							}
							if(tempFOV.Y - FOV.Y > ROOM_CHANGE_SPEED) {
								FOV.Y = FOV.Y + ROOM_CHANGE_SPEED*2;
							}
						}
					} else {
						if(tempFOV.X - FOV.X < ROOM_CHANGE_SPEED) {
							FOV.X = FOV.X - ROOM_CHANGE_SPEED*2;
						}
						if(tempFOV.X - FOV.X > ROOM_CHANGE_SPEED) {
							FOV.X = FOV.X + ROOM_CHANGE_SPEED*2;
						}
					}
				}else{
				PlayerRoom.Update(gameTime, keys);


				// Triggers are tested only while the room is not moving the player.
				if(!PlayerRoom.movePlayer) {
					foreach(Trigger<ILevelEffect> effect in LevelTriggers) {
						effect.Test(player);
					}
					foreach(Trigger<IPlayerEffect> effect in PlayerTriggers) {
						effect.Test(player);
					}
				}
				// Every room's destroy queue is flushed, not just the current room's.
				foreach (Room room in rooms)
				{
					room.DestroyQueue();
				}
				// The reset key and Kill share one flag, which is handled below.
				if (keys.IsKeyDown(player.keymap.ResetRoom) || resetRoom) 
				{ resetRoom = true; }
						if (!player.dimensions.Intersects(bounds))
						{
							PlayerRoom.Game.NextLevel();
						}
				// The room is picked from the player's position, clamped to the grid; a normal
				// crossing records new enter stats, while a reset moves the player back and
				// restores the saved color and flags.
				if (!player.dimensions.Intersects(PlayerRoom.Bounds) || resetRoom)
				{
					rooms[FindRoomX(player.dimensions.X), FindRoomY(player.dimensions.Y)].Enter(player);
					player.Room = PlayerRoom;
					if (!resetRoom)
					{
						SetEnterStats();
					}
					else {
						PlayerRoom.MovePlayer(RoomEnterPos);
						player.color = RoomEnterColor;
						player.red = eRed;
						player.green = eGreen;
						player.blue = eBlue;
						player.setJumpWindow();
					}
					// Cleared after handling, so one request causes one reset.
					resetRoom = false;
				}

				if (keys.IsKeyDown(Keys.K))
				{
					if (keyTimer < TIMER_MAX) {
						keyTimer++;
					}
				}
					else {
						if (keyTimer > 0) {
							keyTimer--;	

					}
				}
			}
			}
		}

        /// <summary>
        /// Divides by the room size, then clamps to the grid; with left at 0, width 800 and 3
        /// columns, x 1700 gives 2, x 5000 gives 2, and x -300 gives 0.
        /// </summary>
        public int FindRoomX(int x) {
             return Math.Max(0, Math.Min(level_size_x - 1, (x - rooms[0,0].Bounds.Left) / room_width));
        }

        public int FindRoomY(int y) {
             return Math.Max(0, Math.Min(level_size_y - 1, (y - rooms[0,0].Bounds.Top) / room_height));
        }

		/// <summary>
		/// With additive blending a black tint adds nothing; at keyTimer 5 the overlay is drawn at
		/// half brightness.
		/// </summary>
		public void DisplayKeys(SpriteBatch spriteBatch, int timer)
		{
			spriteBatch.Begin(SpriteBlendMode.Additive);

			float colorint = (float)timer / (float)TIMER_MAX;
			spriteBatch.Draw(controlText, new Rectangle(0, 0, myGame.Window.ClientBounds.Width, myGame.Window.ClientBounds.Height), new Microsoft.Xna.Framework.Graphics.Color(colorint, colorint, colorint));

			spriteBatch.End();        
		}

	}
}
