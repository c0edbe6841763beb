/*
 * A colored enemy walks under gravity and reacts when it touches the player: a black one calls
 * level.Kill, and any other color recolors the player. Each Update picks a horizontal velocity by
 * mode (chasing the player, fleeing it, or patrolling and turning at ledges), adds gravity, then
 * resolves motion against grid neighbors in CollisionCheck, horizontal axis first. Objects of the
 * enemy's own color, the player and other moving enemies never block it. A black enemy moves only
 * during part of the counter cycle that its draw methods advance. Otherwise, any enemy matching
 * the room's background color skips its update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spalva
{
    public class WalkingEnemy : Enemy
    {
        /// <summary>
        /// These are defaults only; Initialize overwrites all three from its arguments.
        /// </summary>
        private float movement_speed = 1;
        private float max_speed = 4;
        private float drag = 0.7f;

        /// <summary>
        /// In patrol mode, true means accelerating toward positive X and false toward negative X;
        /// hitting an obstacle or reaching a ledge toggles it.
        /// </summary>
        private bool direction;
        private bool chaser;
        private bool runAway;
        public void Initialize(Room room, int targetSize, Vector2 position, Texture2D[] tex, bool chaser, bool runAway, bool direction, float moveAccel, float maxSpeed, float drag, Color color)
        {
            base.Initialize(room, targetSize, position);
            layer = 0.27f;
            movement_speed = moveAccel;
            max_speed = maxSpeed;
            // A black enemy accelerates twice as fast, and its top speed is doubled but capped at
            // 24: maxSpeed 4 becomes 8, and maxSpeed 15 becomes 24 rather than 30.
            if (color.Equals(Color.Black))
            {
                max_speed = Math.Min(max_speed * 2, 24f);
                movement_speed = moveAccel * 2;
            }
            this.direction = direction;
            this.drag = drag;
            anim = color.Equals(Color.Black) ? CreateAnim(tex, 75, 75, 13, 4, 5) : CreateAnim(tex, 75, 75, 5, 3, 5);
            // counter runs from 0 to 129 and wraps; each DrawLayer1 or DrawLayer3 call advances it
            // by one.
            maxCounter = 130;
            this.chaser = chaser;
            this.runAway = runAway;
            this.color = color;
            // This flag makes the collision passes skip this enemy, both its own passes and those
            // of other WalkingEnemies.
            movingEnemy = true;
        }

        private int counter;
        private int maxCounter;

        SpriteEffects spriteEffect;
        public override void Update(GameTime time, KeyboardState ks)
        {
            // A black enemy is idle for counter values 0 to 19 and 90 to 129, moving only at 20 to
            // 89. While idle it stops horizontally, resolves only vertical motion with the
            // velocity.Y it already has, and checks for touching the player both before and after
            // that move.
            if (color.Equals(Color.Black) && (counter < 20 || counter >= 90))
            {
                if (dimensions.Intersects(this.Room.player.dimensions))
                {
                    this.Room.level.Kill();
                }
                velocity.X = 0;
                CollisionCheckYOnly();
                if (dimensions.Intersects(this.Room.player.dimensions))
                {
                    this.Room.level.Kill();
                }
                base.Update(time, ks);
                return;
            }
            // When the enemy's color matches the room background, it skips movement, touch effects
            // and base.Update for this frame.
            if (this.Room.backgroundColor.Equals(color))
                return;
            // This copy of the position is taken before any change and serves as the origin of the
            // patrol ground probes.
            Rectangle enemy = dimensions;
            if (dimensions.Intersects(this.Room.player.dimensions))
            {
                if (color.Equals(Color.Black))
                {
                    this.Room.level.Kill();
                }
                else
                {
                    this.Room.player.color = color; //changes the player's color
                }
            }
            if (chaser)
            {
                //attracted
                if (this.Room.player.dimensions.X >= dimensions.X + velocity.X * drag + movement_speed)
                {
                    velocity.X = velocity.X * drag + movement_speed;
                    if (Math.Abs(velocity.X) > max_speed)
                        velocity.X = (max_speed);
                }
                if (this.Room.player.dimensions.X <= dimensions.X + velocity.X * drag - movement_speed)
                {
                    velocity.X = velocity.X * drag - movement_speed;
                    if (Math.Abs(velocity.X) > max_speed)
                        velocity.X = (max_speed * -1);
                }

            }else if (runAway)
            {
                // The enemy accelerates away from the player; when both share an X, it moves
                // toward positive X.
                if (this.Room.player.dimensions.X > dimensions.X)
                {
                    velocity.X = velocity.X * drag - movement_speed;
                    if (Math.Abs(velocity.X) > max_speed)
                        velocity.X = (max_speed * -1);
                }
                else
                {
                    velocity.X = velocity.X * drag + movement_speed;
                    if (Math.Abs(velocity.X) > max_speed)
                        velocity.X = (max_speed);
                }
            }
            else
            {
                //a direction check  
                
                //shoots a line downward to see if is over the platform, if not, it goes the opposite direction
                if (direction)
                {
                    bool boundsCheckDownNE = false;
                    // A 1×1 probe sits one pixel below the right bottom corner at the predicted
                    // position, with the step capped by max_speed. For example, X 100, Width 50, Y
                    // 200, Height 50, velocity 3, drag 0.7 and step 1 give X 103.1 and a probe at
                    // (153, 251). Any grid neighbor covering the probe counts as ground; none
                    // means a ledge, so the enemy turns and accelerates the other way.
                    Rectangle thisTestNE = new Rectangle((int)(dimensions.X + Math.Min(this.velocity.X * drag + movement_speed, max_speed)) + dimensions.Width, dimensions.Y + 1 + dimensions.Height, 1, 1);
                    foreach (GameObject g in this.Room.Grid.GetNeighbors(enemy.X + this.velocity.X * drag + movement_speed, enemy.Y + 1))
                    {
                        if(g.dimensions.Intersects(thisTestNE))
                            boundsCheckDownNE = true;
                    }
                    if (!boundsCheckDownNE)
                    {
                        direction = !direction;
                        velocity.X = velocity.X * drag - movement_speed;
                        if (Math.Abs(velocity.X) > max_speed)
                            velocity.X = (max_speed * -1);
                    }
                    else
                    {
                        velocity.X = velocity.X * drag + movement_speed;
                        if (Math.Abs(velocity.X) > max_speed)
                            velocity.X = (max_speed);
                    }
                    
                }
                else
                {
                    bool boundsCheckDownNW = false;
                    // This mirrors the right-side probe, placed under the left bottom corner, with
                    // the leftward step limited to -max_speed.
                    Rectangle thisTestNW = new Rectangle((int)(dimensions.X + Math.Max(velocity.X * drag - movement_speed, max_speed*-1)), dimensions.Y + 1 + dimensions.Height, 1, 1);
                    foreach (GameObject g in this.Room.Grid.GetNeighbors(enemy.X + this.velocity.X * drag - movement_speed, enemy.Y + 1))
                    {
                        if (g.dimensions.Intersects(thisTestNW))
                            boundsCheckDownNW = true;
                    }
                    if (!boundsCheckDownNW)
                    {
                        direction = !direction;
                        velocity.X = velocity.X * drag + movement_speed;
                        if (Math.Abs(velocity.X) > max_speed)
                            velocity.X = (max_speed);
                    }
                    else
                    {
                        velocity.X = velocity.X * drag - movement_speed;
                        if (Math.Abs(velocity.X) > max_speed)
                            velocity.X = (max_speed * -1);
                    }
                    
                }
            }
            // Gravity accumulates each frame, and vertical speed is held to ±49.
            velocity.Y = velocity.Y + level.gravity;
            if (Math.Abs(velocity.Y) > 49)
            {
                velocity.Y = Math.Sign(velocity.Y) * 49;
            }
            // Black sprites face the opposite way from the others at the same heading; at zero
            // velocity.X the last facing is kept.
            if (velocity.X > 0)
            {
                spriteEffect = this.color.Equals(Color.Black) ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
                    
            }
            if (velocity.X < 0)
            {
                spriteEffect = this.color.Equals(Color.Black) ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            }
            // The touch check repeats after the move, so contact made this frame takes effect
            // immediately.
            CollisionCheck();
            if (dimensions.Intersects(this.Room.player.dimensions))
            {
                if(color.Equals(Color.Black))
                    this.Room.level.Kill();
                else
                    this.Room.player.color = color;
            }
            base.Update(time, ks);
        }

        /// <summary>
        /// Moves the enemy by its velocity, horizontal pass first and vertical pass second. Only
        /// grid neighbors that are not the player, not moving enemies and not of this enemy's color
        /// can block it.
        /// </summary>
        public override void CollisionCheck()
        {
            bool collided = false;
            bool collidedVertical = false;
            float newX = dimensions.X + velocity.X;
            float newY = dimensions.Y + velocity.Y;

            float dirCon = velocity.X;

            foreach (GameObject g in this.Room.Grid.GetNeighbors(newX, dimensions.Y))
            {

                if (!g.Equals(this.Room.player) && !g.movingEnemy)
                {
                    Rectangle check = g.dimensions;
                    Rectangle collision = new Rectangle(((int)velocity.X + dimensions.X), dimensions.Y, dimensions.Width, dimensions.Height);

                    // If the enemy already overlaps such an object, it stops on both axes and
                    // returns without moving or calling base.CollisionCheck.
                    if (check.Intersects(dimensions) && g.color != this.color)
                    {
                        velocity.X = 0;
                        velocity.Y = 0;
                        return;
                    }else if (check.Intersects(collision) && g.color != this.color)
                    {
                        // dirCon keeps the original sign, since velocity.X shrinks as hits are
                        // found. The move is cut to end at the obstacle's edge: for example, X
                        // 100, Width 50, velocity 6 and a wall with Left 153 give min(6, 3) = 3.
                        if (dirCon < 0)
                        {
                            velocity.X = Math.Max(velocity.X, check.Right - dimensions.X);
                        }
                        else if (dirCon > 0)
                        {
                            velocity.X = Math.Min(velocity.X, check.Left - (dimensions.X + dimensions.Width));
                        }

                        // Direction flips at most once per call, however many obstacles are hit.
                        if (!collided)
                        {
                            collided = true;
                            direction = !direction;
                        }
                    }
                }
            }

            dimensions.X += (int)velocity.X;

            foreach (GameObject g in this.Room.Grid.GetNeighbors(dimensions.X, newY))
            {
                if (!g.Equals(this.Room.player) && !g.movingEnemy && !g.Equals(this))
                {
                    Rectangle check = g.dimensions;
                    // The other object's rectangle is shifted by its own velocity.X, so a moving
                    // platform is tested where it is heading.
                    check.X += (int)g.velocity.X;
                    if (check.Intersects(dimensions) && g.color != color)
                    {
                        velocity.X = 0;
                        velocity.Y = 0;
                        return;
                    }
                    Rectangle collision = this.dimensions;
                    collision.Y = (int)newY;
                    if (check.Intersects(collision) && g.color != color && !check.Intersects(this.dimensions))
                    {
                        collidedVertical = true;
                        if (velocity.Y < 0)
                        {

                            // Rising into a ceiling limits the move to the gap: for example, Y 200
                            // under a Bottom of 190 turns velocity.Y -15 into -10.
                            velocity.Y = check.Bottom - dimensions.Y;

                        }
                        else
                        {
                            // When falling, the enemy lands exactly on the top surface; for
                            // example, moving 10 with an overlap of 4 leaves 6, and the result
                            // never goes below 0. The move is made here and the fall ends.
                            velocity.Y = Math.Max(velocity.Y - (collision.Bottom - check.Top), 0);
                            this.dimensions.Y += (int)velocity.Y;
                            velocity.Y = 0;
                        }
                    }

                }
            }

            // After a vertical hit the move is not made again here; a ceiling hit keeps its
            // adjusted velocity.Y for the next frame.
            if (!collidedVertical)
                this.dimensions.Y += (int)velocity.Y;


            base.CollisionCheck();
        }

        /// <summary>
        /// Runs the vertical pass of CollisionCheck on its own for the black enemy's idle phase,
        /// with the same filtering, overlap stop and landing rules.
        /// </summary>
        public void CollisionCheckYOnly()
        {
            bool collidedVertical = false;
            float newY = dimensions.Y + velocity.Y;

            foreach (GameObject g in this.Room.Grid.GetNeighbors(dimensions.X, newY))
            {
                if (!g.Equals(this.Room.player) && !g.movingEnemy && !g.Equals(this))
                {
                    Rectangle check = g.dimensions;
                    check.X += (int)g.velocity.X;
                    if (check.Intersects(dimensions) && g.color != color)
                    {
                        velocity.X = 0;
                        velocity.Y = 0;
                        return;
                    }
                    Rectangle collision = this.dimensions;
                    collision.Y = (int)newY;
                    if (check.Intersects(collision) && g.color != color && !check.Intersects(this.dimensions))
                    {
                        collidedVertical = true;
                        if (velocity.Y < 0)
                        {

                            velocity.Y = check.Bottom - dimensions.Y;

                        }
                        else
                        {
                            velocity.Y = Math.Max(velocity.Y - (collision.Bottom - check.Top), 0);
                            this.dimensions.Y += (int)velocity.Y;
                            velocity.Y = 0;
                        }
                    }

                }
            }

            if (!collidedVertical)
                this.dimensions.Y += (int)velocity.Y;
            base.CollisionCheck();
        }

        protected override void DrawLayer1(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {

            counter = (counter + 1) % maxCounter;
            Color color = this.color;
            // The body is drawn half a layer above GetLayer. A black enemy is drawn with a White
            // tint, because tinting with Black would render the sprite solid black.
            float layer = this.GetLayer() + 0.5f;
            if (color.Equals(Color.Black))
            {
                color = Color.White;
            }
            spriteBatch.Draw(tex, DrawingLoc(), source, color, 0.0f, new Vector2(0, 0), spriteEffect, layer);
        }

        protected override void DrawLayer3(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            counter = (counter + 1) % maxCounter;
            Color color = Color.White;
            float layer = this.GetLayer();

            // This layer is drawn untinted normally; when the room's background matches the
            // enemy's color, it is drawn in that color with alpha shadowAlphaChannel.
            if (this.Room.backgroundColor.Equals(this.color))
            {
                color = this.color;
                color.A = (byte)shadowAlphaChannel;
            }
            spriteBatch.Draw(tex, DrawingLoc(), source, color, 0.0f, new Vector2(0, 0), spriteEffect, layer);
        }

        public override GameObject Clone()
        {
            WalkingEnemy component = new WalkingEnemy();
            component.active = true;
            // The clone is placed in the player's current room rather than this enemy's room, and
            // it keeps the current patrol direction. It takes this enemy's speeds as they are, as
            // Initialize would double a black enemy's again.
            component.Initialize(this.Room.level.PlayerRoom, targetSize, new Vector2(dimensions.X, dimensions.Y), anim.Textures(), chaser, runAway, direction, movement_speed, max_speed, drag, color);
            component.movement_speed = movement_speed;
            component.max_speed = max_speed;
            return component;
        }
    }
}
