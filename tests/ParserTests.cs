/*
 * Writes one small level holding every object kind the parser reads, loads it through TestEngine,
 * and compares each built object with the properties written, reading non-public fields by name.
 * Several asserts pin stored values that differ from the written ones or come from defaults where
 * nothing was written.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Spalva.Tests
{
    public class ParserTests
    {
        /// <summary>
        /// Shorthand for TestEngine.Field, used to read non-public fields by name.
        /// </summary>
        static object Field(object o, string name)
        {
            return TestEngine.Field(o, name);
        }

        [Fact]
        public void ReadsEachObjectKindWithItsPropertiesAndDefaults()
        {
            string player = Slv.Obj("Player", 40, 100, Slv.Prop("Movement Speed", 2), Slv.Prop("Max Speed", 30),
                Slv.Prop("Movement Drag", 10), Slv.Prop("Jump Height", 9));
            // A 200 by 150 level with a single room; the blocks sit in one row at y 125, 25 pixels
            // apart.
            string level = Slv.Write("kinds", 200, 150, 200, 150, "0.5", player,
                Slv.Block(0, 125, "Red"), Slv.Block(25, 125, "Green", "Visible Pushable"), Slv.Block(50, 125, "Blue", "Visible Falling"),
                Slv.Block(75, 125, "Black"), Slv.Block(100, 125, "Environment", "Hidden"),
                Slv.Obj("Stationary Turret", 150, 20, Slv.Prop("Shot Color", "Green"), Slv.Prop("Direction", "South")),
                Slv.Obj("Rotating Turret", 150, 60, Slv.Prop("Shot Color", "Purple"), Slv.Prop("Bullet Speed", 3), Slv.Prop("Rate of Fire", 7),
                    Slv.Prop("Angle Start", 90), Slv.Prop("Arc Length", 180), Slv.Prop("Angle Step", 5)),
                Slv.Obj("Patrolling Enemy", 120, 100, Slv.Prop("Color", "Blue"), Slv.Prop("Movement Speed", 1), Slv.Prop("Movement Drag", 14),
                    Slv.Prop("Max Speed", 3), Slv.Prop("Behaviour", "Chasing")),
                // The second path value is one character further away than the 18 of a list, so the list ends before it.
                Slv.Obj("Flying Enemy", 20, 20, Slv.Prop("Movement Speed", 1), Slv.Prop("Movement Drag", 14), Slv.Prop("Max Speed", 3),
                    Slv.Prop("Path", "150,20").Replace("</value>\n", "</value>\n          <value>9,9</value>\n")));
            using (TestEngine game = new TestEngine(level))
            {
                Room room = game.Level.GetRooms()[0, 0];
                Player p = game.Player;
                Assert.Equal(0, p.playerLevel);
                Assert.Equal(2, Field(p, "movement_speed"));
                // The test expects Max Speed 30 to be stored as 24 and Movement Drag 10 as a drag
                // of 0.5, while movement speed and jump height keep their written values.
                Assert.Equal(24, Field(p, "max_speed"));
                Assert.Equal(0.5f, Field(p, "drag"));
                Assert.Equal(9f, Field(p, "jump_speed"));

                Assert.Equal(new[] { 0 }, room.RedBlocks.Select(b => b.dimensions.X));
                Assert.True(room.GreenBlocks.Single().IsPushable());
                Assert.True(room.BlueBlocks.Single().CanFall());
                // The Black block goes into EnvBlocks with the Environment block; only the Hidden
                // one is invisible.
                Assert.Equal(new[] { 75, 100 }, room.EnvBlocks.Select(b => b.dimensions.X));
                Assert.Equal(new[] { false, true }, room.EnvBlocks.Select(b => (bool)Field(b, "invisible")));

                StationaryTurret stationary = room.Enemies.OfType<StationaryTurret>().Single();
                Assert.Equal(Color.Green, stationary.color);
                // No speed or rate was written, so 20 and 80 are defaults; Direction South sets S
                // and leaves N false.
                Assert.Equal(new object[] { 20f, 80f, false, true }, new[] { Field(stationary, "bulletSpeed"), Field(stationary, "rateOfFire"), Field(stationary, "N"), Field(stationary, "S") });
                RotatingTurret rotating = room.Enemies.OfType<RotatingTurret>().Single();
                // maxAngle is Angle Start plus Arc Length, 90 + 180 = 270, and Angle Step becomes
                // rotationSpeed.
                Assert.Equal(new object[] { 3f, 7f, 90, 270, 5f, false }, new[] { Field(rotating, "bulletSpeed"), Field(rotating, "rateOfFire"),
                    Field(rotating, "minAngle"), Field(rotating, "maxAngle"), Field(rotating, "rotationSpeed"), Field(rotating, "followPlayer") });
                Assert.Equal(new Color(.01f, .01f, .01f, .01f), rotating.color);

                WalkingEnemy walker = room.Enemies.OfType<WalkingEnemy>().Single();
                Assert.Equal(Color.Blue, walker.color);
                // Behaviour Chasing sets chaser.
                Assert.True((bool)Field(walker, "chaser"));
                WaypointEnemy flyer = room.Enemies.OfType<WaypointEnemy>().Single();
                // The list holds the path point and then (20, 20), the enemy's own placement; the
                // 9,9 value is not in it.
                Assert.Equal(new[] { new Vector2(150, 20), new Vector2(20, 20) }, (List<Vector2>)Field(flyer, "waypoints"));
            }
        }
    }
}
