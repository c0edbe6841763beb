/*
 * Builds small levels as text with the Slv helpers, loads each into a TestEngine and plays it by
 * holding keys for a number of steps. It then checks positions, colours, rooms and private fields,
 * reading the fields by name through TestEngine.Field. Y grows downward, so a jump lowers the
 * player's top and a North shot has negative y. A kill shows up as the level handing back a new
 * PlayerRoom object, with the player returned to its start. Each engine sits in its own using
 * block, so one test can play several levels in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Spalva.Tests
{
    /// <summary>Levels built by Engine from small level files, played with the window's keys.</summary>
    public class GameplayTests
    {
        /// <summary>A one-room level, 200 by 150, with a floor at y 125 (a standing player's top is at 101).</summary>
        static TestEngine Room(string name, params string[] parts)
        {
            // Level and room are both 200 by 150, so the level holds one room. The "0.5" is the
            // gravity, as the heavy level's "1" reads back as Level.gravity 1. A floor at 125 with
            // a resting top at 101 makes the player 24 tall.
            return new TestEngine(Slv.Write(name, 200, 150, 200, 150, "0.5", Slv.Floor(0, 200, 125) + string.Concat(parts)));
        }

        static string Walker(string behaviour, int x, string color)
        {
            // Each walker starts at y 100 with speed 1 and max speed 2; the black walker's
            // read-back of 2 and 4 depends on these values.
            return Slv.Obj("Patrolling Enemy", x, 100, Slv.Prop("Color", color), Slv.Prop("Movement Speed", 1),
                Slv.Prop("Movement Drag", 14), Slv.Prop("Max Speed", 2), Slv.Prop("Behaviour", behaviour));
        }

        static string Stationary(int x, string color, params string[] directions)
        {
            // Direction takes every direction passed, so one turret can fire several ways, each
            // shot at Bullet Speed 4.
            return Slv.Obj("Stationary Turret", x, 100, Slv.Prop("Shot Color", color), Slv.Prop("Bullet Speed", 4),
                Slv.Prop("Rate of Fire", 10), Slv.Prop("Direction", directions));
        }

        static T Live<T>(TestEngine game)
        {
            // Returns the first enemy of type T in the player's current room; First throws if
            // there is none, which fails the test.
            return game.Level.PlayerRoom.Enemies.OfType<T>().First();
        }

        static float Get(object o, string field)
        {
            // Fields read by name may be int or float; converting both to float lets the asserts
            // compare them alike.
            return Convert.ToSingle(TestEngine.Field(o, field));
        }

        /// <summary>The lowest top the player reaches in a jump, holding the given keys with Up.</summary>
        static int Apex(TestEngine game, params Keys[] with)
        {
            // Up is held for a single step, together with any keys passed in.
            game.Hold(1, with.Concat(new[] { Keys.Up }).ToArray());
            int top = game.Player.dimensions.Y;
            for (int i = 0; i < 60; i++)
            {
                game.Step();
                // Y grows downward, so the lowest top is the smallest Y.
                top = Math.Min(top, game.Player.dimensions.Y);
            }
            // The first test finds the top back at 101 after two jumps in a row, so 60 steps cover
            // a whole jump.
            return top;
        }

        [Fact]
        public void RunJumpShortJumpGravityAndBlocksStopThePlayer()
        {
            using (TestEngine game = Room("move", Slv.Player(40, 100), Slv.Block(150, 100)))
            {
                // Five steps let the player settle on the floor before anything is measured.
                game.Step(5);
                Assert.Equal(101, game.Player.dimensions.Y);
                int jump = Apex(game);
                int shortJump = Apex(game, Keys.LeftShift);
                // From a resting top of 101, an apex between 30 and 50 means a rise of 51 to 71
                // pixels; holding LeftShift must cut that rise by more than 20.
                Assert.InRange(jump, 30, 50);
                Assert.True(shortJump > jump + 20);
                Assert.Equal(101, game.Player.dimensions.Y);
                game.Hold(60, Keys.Right);
                // The block at 150 stops the player at 138, which makes the player 12 wide.
                Assert.Equal(138, game.Player.dimensions.X);
                game.Hold(10, Keys.Left);
                Assert.True(game.Player.dimensions.X < 120);
            }
            using (TestEngine game = new TestEngine(Slv.Write("heavy", 200, 150, 200, 150, "1", Slv.Floor(0, 200, 125), Slv.Player(40, 100))))
            {
                game.Step(5);
                Assert.Equal(1f, game.Level.gravity);
                // With gravity 1 the apex stays below 60, a rise of under 41 pixels, against 51 to
                // 71 at gravity 0.5.
                Assert.True(Apex(game) > 60);
            }
        }

        [Fact]
        public void JumpHeightFromTheLevelFileAndSetPlayerPhysicsSetTheJumpSpeed()
        {
            using (TestEngine game = Room("jump", Slv.Player(40, 100, 0, 12)))
            {
                game.Step(5);
                game.Hold(1, Keys.Up);
                // The fourth Player argument, 12, becomes the take-off speed, negative because up
                // is toward smaller Y.
                Assert.Equal(-12f, game.Player.velocity.Y);
            }
            // Values 2, 10, 6 and 7 map to movement speed 2, jump speed 10, max speed 6 and drag
            // 7, as the asserts below read them back.
            string physics = "<name>Set Player Physics</name>" + Slv.Prop("Values", 2, 10, 6, 7);
            // Slv.At(-1) names no location; in every test here, such triggers have fired within
            // the first steps.
            using (TestEngine game = Room("physics", Slv.Player(40, 100), Slv.Trigger(Slv.At(-1), physics)))
            {
                game.Step(5);
                Assert.Equal(2f, Get(game.Player, "movement_speed"));
                Assert.Equal(6f, Get(game.Player, "max_speed"));
                Assert.Equal(7f, Get(game.Player, "drag"));
                game.Hold(1, Keys.Up);
                Assert.Equal(-10f, game.Player.velocity.Y);
            }
        }

        [Fact]
        public void BackgroundColourLetsThePlayerThroughItsBlocksShadowsThemAndStopsItsEnemiesAndTurrets()
        {
            using (TestEngine game = Room("background", Slv.Player(40, 100), Slv.Block(100, 100, "Red"), Walker("Chasing", 170, "Red"),
                Stationary(0, "Red", "North")))
            {
                Room room = game.Level.PlayerRoom;
                game.Hold(1, Keys.A);
                // A sets the room's background to the level's first colour, the state in which the
                // red objects below give way.
                Assert.Equal(game.Level.color1, room.backgroundColor);
                GameObject block = room.RedBlocks.Single();
                // While the background is color1, the red block appears in the grid's InView list
                // for 2 but not for 0; after S it is listed for 0 as well.
                Assert.Contains(block, room.Grid.InView(room.Bounds, 2));
                Assert.DoesNotContain(block, room.Grid.InView(room.Bounds, 0));
                game.Hold(40, Keys.Right);
                // The player walks through the red block at 100 and ends beyond 125.
                Assert.True(game.Player.dimensions.X > 125);
                // After 41 steps the red chasing walker is still at 170, and the red turret has
                // fired nothing.
                Assert.Equal(170, Live<WalkingEnemy>(game).dimensions.X);
                Assert.Empty((ICollection<Bullet>)TestEngine.Field(Live<StationaryTurret>(game), "bullets"));
                game.Hold(1, Keys.S);
                Assert.Equal(game.Level.color2, room.backgroundColor);
                Assert.Contains(block, room.Grid.InView(room.Bounds, 0));
                game.Step(20);
                // Twenty steps after S, with the background now color2, the red turret has fired.
                Assert.NotEmpty((ICollection<Bullet>)TestEngine.Field(Live<StationaryTurret>(game), "bullets"));
                game.Hold(1, Keys.D);
                Assert.Equal(game.Level.color3, room.backgroundColor);
            }
        }

        [Fact]
        public void EnemiesRecolourThePlayerAPrismUnlocksItsColourByLevelAndZXCSwitch()
        {
            string level = Slv.Block(0, 100) + Slv.Location(1, 25, 90, 10, 35) + Walker("Running Away", 85, "Red")
                + Slv.Block(100, 75, "Red") + Slv.Block(100, 100, "Red") + Slv.Trigger(Slv.At(1), "<name>Runs a Prism</name>\n");
            using (TestEngine game = Room("prism3", Slv.Player(80, 100, 3), level))
            {
                game.Step();
                // The red walker at 85 overlaps the 12-wide player at 80, so one step is enough to
                // turn the player red.
                Assert.Equal(Color.Red, game.Player.color);
                game.Hold(30, Keys.Left);
                // Walking left reaches location 1 (x 25 to 35), whose trigger runs the prism: red
                // is unlocked and the player's colour becomes Black.
                Assert.True(game.Player.red);
                Assert.Equal(Color.Black, game.Player.color);
                game.Hold(1, Keys.Z);
                // Z then gives the player color1 and clears red, after which the player walks
                // through the red blocks at x 100.
                Assert.Equal(game.Level.color1, game.Player.color);
                Assert.False(game.Player.red);
                game.Hold(60, Keys.Right);
                Assert.True(game.Player.dimensions.X > 125);
            }
            using (TestEngine game = Room("prism0", Slv.Player(80, 100, 0), level))
            {
                game.Step();
                game.Hold(30, Keys.Left);
                // Started with 0 as the third Player argument, the same prism leaves red locked,
                // and Z leaves the player Black.
                Assert.False(game.Player.red);
                game.Hold(1, Keys.Z);
                Assert.Equal(Color.Black, game.Player.color);
            }
        }

        [Fact]
        public void PushableBlocksMoveUnlessBlockedAndAFallingBlockCrushesATrappedPlayer()
        {
            using (TestEngine game = Room("push", Slv.Player(40, 100), Slv.Block(100, 100, "Red", "Visible Pushable")))
            {
                game.Hold(60, Keys.Right);
                // Pushing moves the red pushable block right from 100.
                Assert.True(game.Level.PlayerRoom.RedBlocks.Single().dimensions.X > 100);
            }
            using (TestEngine game = Room("wall", Slv.Player(100, 100), Slv.Block(150, 100, "Red", "Visible Pushable"), Slv.Block(175, 100)))
            {
                game.Hold(60, Keys.Right);
                // The fixed block at 175 holds the pushable one at 150 in place, and the player
                // stops at 138 against it.
                Assert.Equal(150, game.Level.PlayerRoom.RedBlocks.Single().dimensions.X);
                Assert.Equal(138, game.Player.dimensions.X);
            }
            using (TestEngine game = Room("fall", Slv.Player(50, 100), Slv.Block(45, 0, "Red", "Visible Falling")))
            {
                Room entered = game.Level.PlayerRoom;
                game.Step(40);
                // The falling block starts at y 0 above the player at x 50, and after 40 steps it
                // is between 30 and 45.
                Assert.InRange(entered.RedBlocks.Single().dimensions.Y, 30, 45);
                game.Step(50);
                // Fifty steps later the level has handed back a new room, with the block near the
                // top again and the player at its start x 50.
                Assert.NotSame(entered, game.Level.PlayerRoom);
                Assert.InRange(game.Level.PlayerRoom.RedBlocks.Single().dimensions.Y, 0, 30);
                Assert.Equal(50, game.Player.dimensions.X);
            }
        }

        [Fact]
        public void EnemiesPatrolChaseRunAwayFollowTheirPathAndBlackOnesKill()
        {
            using (TestEngine game = Room("patrol", Slv.Player(20, 100), Walker("Patrolling", 100, "Green")))
            {
                WalkingEnemy enemy = Live<WalkingEnemy>(game);
                bool turned = false, start = (bool)TestEngine.Field(enemy, "direction");
                for (int i = 0; i < 300; i++)
                {
                    game.Step();
                    // A patrolling walker stays inside the room on every one of 300 steps and must
                    // reverse its direction at least once.
                    Assert.InRange(enemy.dimensions.X, 0, 175);
                    turned |= (bool)TestEngine.Field(enemy, "direction") != start;
                }
                Assert.True(turned);
            }
            using (TestEngine game = Room("chase", Slv.Player(20, 100), Walker("Chasing", 150, "Green")))
            {
                game.Step(20);
                // A chaser moves from 150 toward the player at 20, and a runner moves from 60 away
                // from it.
                Assert.True(Live<WalkingEnemy>(game).dimensions.X < 140);
            }
            using (TestEngine game = Room("flee", Slv.Player(20, 100), Walker("Running Away", 60, "Green")))
            {
                game.Step(20);
                Assert.True(Live<WalkingEnemy>(game).dimensions.X > 70);
            }
            // A fall step longer than the gap still lands the enemy on the floor.
            using (TestEngine game = new TestEngine(Slv.Write("drop", 200, 150, 200, 150, "2", Slv.Floor(0, 200, 125), Slv.Player(20, 100),
                Walker("Patrolling", 100, "Green").Replace("<y>100</y>", "<y>99</y>"))))
            {
                game.Step(5);
                Assert.Equal(125, Live<WalkingEnemy>(game).dimensions.Bottom);
            }
            using (TestEngine game = Room("flying", Slv.Player(20, 100), Slv.Obj("Flying Enemy", 20, 20, Slv.Prop("Color", "Blue"),
                Slv.Prop("Movement Speed", 1), Slv.Prop("Movement Drag", 14), Slv.Prop("Max Speed", 2), Slv.Prop("Path", "150,20", "100,60"))))
            {
                WaypointEnemy enemy = Live<WaypointEnemy>(game);
                // The Path's two points come first and the enemy's start, (20, 20), is added last,
                // so the route closes on where it began.
                Assert.Equal(new[] { new Vector2(150, 20), new Vector2(100, 60), new Vector2(20, 20) }, (List<Vector2>)TestEngine.Field(enemy, "waypoints"));
                // visited records each change of currentWaypoint, starting from 0; the sequence 0,
                // 1, 2, 0 shows the path wrapping round.
                List<int> visited = new List<int> { 0 };
                for (int i = 0; i < 400; i++)
                {
                    game.Step();
                    int next = (int)TestEngine.Field(enemy, "currentWaypoint");
                    if (next != visited.Last()) visited.Add(next);
                }
                Assert.Equal(new[] { 0, 1, 2, 0 }, visited.Take(4));
            }
            using (TestEngine game = Room("black", Slv.Player(40, 100), Walker("Patrolling", 40, "Black")))
            {
                // Doubled once for black, not again when the room's copy is made.
                Assert.Equal(4f, Get(Live<WalkingEnemy>(game), "max_speed"));
                Assert.Equal(2f, Get(Live<WalkingEnemy>(game), "movement_speed"));
                Room entered = game.Level.PlayerRoom;
                game.Step();
                // The black walker starts at the player's own x of 40, and one step yields a new
                // room.
                Assert.NotSame(entered, game.Level.PlayerRoom);
            }
        }

        [Fact]
        public void TurretsFireTheirDirectionsSweepOrAimAndBulletsRecolourThePlayer()
        {
            using (TestEngine game = Room("stationary", Slv.Player(20, 100), Stationary(100, "Red", "North", "East")))
            {
                game.Step(11);
                ICollection<Bullet> bullets = (ICollection<Bullet>)TestEngine.Field(Live<StationaryTurret>(game), "bullets");
                // Eleven steps is one past the Rate of Fire of 10, and one shot per direction is
                // found: East as (4, 0) and North as (0, -4).
                Assert.Equal(new[] { new Vector2(4, 0), new Vector2(0, -4) }, bullets.Select(b => b.velocity));
            }
            using (TestEngine game = Room("shot", Slv.Player(20, 100), Stationary(150, "Red", "West")))
            {
                game.Step(60);
                // A red shot fired west from 150 reaches the player at 20 within 60 steps and
                // turns it red.
                Assert.Equal(Color.Red, game.Player.color);
            }
            string rotating = Slv.Prop("Shot Color", "Blue") + Slv.Prop("Rate of Fire", 10) + Slv.Prop("Angle Step", 10);
            // The same arc, from 0 up to 90 and from 90 back to 0.
            foreach (int start in new[] { 0, 90 })
            using (TestEngine game = Room("sweep" + start, Slv.Player(20, 100), Slv.Obj("Rotating Turret", 150, 50, rotating,
                Slv.Prop("Angle Start", start), Slv.Prop("Arc Length", start == 0 ? 90 : -90))))
            {
                RotatingTurret turret = Live<RotatingTurret>(game);
                List<float> angles = new List<float>();
                for (int i = 0; i < 400; i++)
                {
                    game.Step();
                    angles.Add(Get(turret, "currentAngle"));
                }
                Assert.All(angles, a => Assert.InRange(a, 0, 90));
                // Every angle stays within 0 to 90, and after the largest one (over 80) the angle
                // falls back below 10, so the turret swings back rather than leaving the arc.
                Assert.True(angles.Max() > 80 && angles.Skip(angles.IndexOf(angles.Max())).Min() < 10);
            }
            using (TestEngine game = Room("aim", Slv.Player(20, 100), Slv.Obj("Rotating Turret", 150, 100, rotating, Slv.Prop("Angle Start", 0), Slv.Prop("Arc Length", 360), "Aim at Player\n")))
            {
                game.Step(40);
                // The player is due west on the same y, which reads as about 180 here, with 0
                // pointing east.
                Assert.InRange(Get(Live<RotatingTurret>(game), "currentAngle"), 170, 190);
            }
        }

        [Fact]
        public void LeavingARoomSlidesTheCameraIntoTheNextAndZoomAndPanKeysMoveIt()
        {
            // A level 400 wide with 200-wide rooms gives two rooms side by side, and the player
            // starts at 150 in the left one.
            using (TestEngine game = new TestEngine(Slv.Write("rooms", 400, 150, 200, 150, "0.5", Slv.Floor(0, 400, 125), Slv.Player(150, 100))))
            {
                int frames = 0;
                game.Press(Keys.Right);
                while (game.Level.tempRoom == null && frames++ < 100) game.Step();
                game.Release(Keys.Right);
                Assert.Equal(new Vector2(1, 0), game.Level.PlayerRoom.position);
                int x = game.Level.FOV.X;
                game.Step();
                // The camera slides 20 a step, so after 20 more steps the slide is over and FOV.X
                // rests at 200, the second room's left edge.
                Assert.Equal(x + 20, game.Level.FOV.X);
                game.Step(20);
                Assert.Null(game.Level.tempRoom);
                Assert.Equal(200, game.Level.FOV.X);
            }
            using (TestEngine game = new TestEngine("level1.slv"))
            {
                game.Step();
                game.Hold(10, Keys.E);
                // Holding E for 10 steps narrows the view to 700, and W for 10 steps brings it
                // back to 800.
                Assert.Equal(700, game.Level.FOV.Width);
                game.Hold(5, Keys.H);
                // H, T, G and Y then pan the view; only the direction of each move is checked.
                Assert.True(game.Level.FOV.X > 20);
                game.Hold(5, Keys.T);
                int y = game.Level.FOV.Y;
                game.Hold(5, Keys.G);
                Assert.True(game.Level.FOV.Y > y);
                int x = game.Level.FOV.X;
                game.Hold(5, Keys.Y);
                Assert.True(game.Level.FOV.X < x);
                game.Hold(10, Keys.W);
                Assert.Equal(800, game.Level.FOV.Width);
            }
        }

        [Fact]
        public void TriggersMoveRemoveBlocksSetPhysicsAndKill()
        {
            // Location 3 spans x 140 to 180 and y 70 to 125, covering both red blocks at x 150.
            string blocks = Slv.Block(150, 100, "Red") + Slv.Block(150, 75, "Red") + Slv.Location(3, 140, 70, 40, 55);
            using (TestEngine game = Room("move", Slv.Player(20, 100), Slv.Location(1, 60, 90, 10, 35), Slv.Location(2, 120, 60, 10, 10),
                Slv.Trigger(Slv.At(1), Slv.Effect("Move Player to a given location", 2))))
            {
                game.Hold(20, Keys.Right);
                game.Step(20);
                // Location 1 at x 60 is reached while walking, and its trigger sends the player to
                // location 2 at x 120.
                Assert.InRange(game.Player.dimensions.X, 120, 130);
            }
            using (TestEngine game = Room("remove", Slv.Player(20, 100), blocks, Slv.Trigger(Slv.At(-1), Slv.Effect("Remove Blocks", 3))))
            {
                game.Step(2);
                Assert.Empty(game.Level.PlayerRoom.RedBlocks);
                // Remove Blocks empties the room being played, while the level's stored room [0,
                // 0] keeps both blocks.
                Assert.Equal(2, game.Level.GetRooms()[0, 0].RedBlocks.Count);
            }
            using (TestEngine game = Room("removeall", Slv.Player(20, 100), blocks, Slv.Trigger(Slv.At(-1), Slv.Effect("Remove Blocks Permanently", 3))))
            {
                game.Step(2);
                Assert.Empty(game.Level.PlayerRoom.RedBlocks);
                // The permanent form empties the stored room too.
                Assert.Empty(game.Level.GetRooms()[0, 0].RedBlocks);
            }
            using (TestEngine game = Room("kill", Slv.Player(20, 100), Slv.Location(1, 60, 90, 10, 35),
                Slv.Trigger(Slv.At(1), "<name>Kill the player</name>\n")))
            {
                int reached = 0;
                game.Press(Keys.Right);
                while (game.Player.dimensions.X > 20 || reached++ == 0) game.Step();
                game.Release(Keys.Right);
                Assert.Equal(20, game.Player.dimensions.X);
            }
            using (TestEngine game = Room("becomes", Slv.Player(40, 100), Walker("Running Away", 45, "Blue"),
                Slv.Trigger(Slv.Becomes("Blue"), "<name>Kill the player</name>\n")))
            {
                Room entered = game.Level.PlayerRoom;
                game.Step(2);
                // Becomes("Blue") fires once the player turns blue, here by touching the blue
                // walker at 45, and the kill gives a new room.
                Assert.NotSame(entered, game.Level.PlayerRoom);
            }
            using (TestEngine game = Room("becomesremove", Slv.Player(40, 100), Walker("Running Away", 45, "Blue"), blocks,
                Slv.Trigger(Slv.Becomes("Blue"), Slv.Effect("Remove Blocks", 3))))
            {
                game.Step(3);
                Assert.Empty(game.Level.PlayerRoom.RedBlocks);
                // Fired by the colour change, Remove Blocks again empties the room being played
                // and leaves the stored room's two blocks.
                Assert.Equal(2, game.Level.GetRooms()[0, 0].RedBlocks.Count);
            }
            // Triggers naming a location the file does not hold are left out.
            using (TestEngine game = Room("nowhere", Slv.Player(20, 100), blocks, Slv.Trigger(Slv.At(9), "<name>Kill the player</name>\n"),
                Slv.Trigger(Slv.At(-1), Slv.Effect("Remove Blocks", 9))))
            {
                Room entered = game.Level.PlayerRoom;
                game.Step(2);
                Assert.Same(entered, game.Level.PlayerRoom);
                Assert.Equal(2, entered.RedBlocks.Count);
            }
        }

        [Fact]
        public void F1ResetsTheRoomToHowThePlayerEnteredIt()
        {
            using (TestEngine game = Room("reset", Slv.Player(40, 100), Slv.Block(100, 100, "Red", "Visible Pushable")))
            {
                game.Hold(60, Keys.Right);
                Assert.True(game.Level.PlayerRoom.RedBlocks.Single().dimensions.X > 100);
                game.Hold(1, Keys.F1);
                game.Step(20);
                // After F1 and 20 steps, the player is back at its start x 40 and the pushed block
                // is back at 100.
                Assert.Equal(40, game.Player.dimensions.X);
                Assert.Equal(100, game.Level.PlayerRoom.RedBlocks.Single().dimensions.X);
            }
        }

        [Fact]
        public void ALevelsBackgroundAndTextureObjectsAreLoadedIntoItsRooms()
        {
            // bg-transparent.png is read alongside bg.png, the background the level names, so both
            // files are put in place first.
            System.IO.File.Copy("Content/images/Gamut.png", "bg.png", true);
            System.IO.File.Copy("Content/images/Keyz.png", "bg-transparent.png", true);
            using (TestEngine game = Room("art", Slv.Player(40, 100), "<background>bg.png</background>\n",
                Slv.Obj("Texture", 20, 30, Slv.Prop("Texture", "Content/images/bullet-1.png"))))
            {
                // Spalva.Room is written out because Room alone here means this class's helper
                // method.
                Assert.Equal(600, Spalva.Room.BackGround.Width);
                Assert.Equal(400, Spalva.Room.BackGroundTrans.Height);
                Assert.Equal(20, game.Level.PlayerRoom.StaticTextures.Single().Width);
                Assert.Equal(new Vector2(20, 30), game.Level.PlayerRoom.TextureLocations.Single());
                // One step with the art loaded must run without failing.
                game.Step();
            }
        }
    }
}
