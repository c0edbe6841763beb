using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


namespace Spalva
{
    public class WaypointEnemy : Enemy
    {
        //waypoints
        private float movement_speed = 1.0f;
        private float max_speed = 4.0f;
        private float drag = 0.7f;
        private List<Vector2> waypoints;
        private int currentWaypoint;
        private Vector2 position;
        private SpriteEffects spriteEffect;
        public void Initialize(Room room, int targetSize, Vector2 position, Texture2D[] tex, float moveAccel, float maxSpeed, float drag, Color color, List<Vector2> waypoints)
        {
            //standard variable things
            base.Initialize(room, targetSize, position);

            // Draw depth for this enemy; DrawLayer1 adds 0.5 to the value returned by GetLayer.
            layer = 0.27f;

            //movement variables
            movement_speed = moveAccel;
            max_speed = maxSpeed;
            this.drag = drag;
            anim = CreateAnim(tex, 75, 75, 5, 3, 5);

            //waypoint things
            this.waypoints = waypoints;
            this.currentWaypoint = 0;
            this.position = position;
            this.color = color;
            this.movingEnemy = true;
        }

        //update, basically finds angle from waypoint and rotates based on a certain speed
        public override void Update(GameTime time, KeyboardState ks)
        {
            //only active when background color differs from the enemy's color
            if (this.Room.backgroundColor.Equals(color))
            {
                // When the enemy matches the background it neither moves nor recolours the player.
                return;
            }

            //checks player's collision with enemy, turns the player into the enemy color
            if (dimensions.Intersects(this.Room.player.dimensions))
            {
                this.Room.player.color = this.color;
            }

            //does math to get angle between two points
            float dx = waypoints[currentWaypoint].X - dimensions.X;
            // dy is measured upward (the current Y minus the target Y), which is why it is
            // subtracted when applied to velocity.Y.
            float dy = dimensions.Y - waypoints[currentWaypoint].Y;
            float mag = (float)Math.Sqrt(dx * dx + dy * dy);
            // Scales the direction to length movement_speed; a zero distance gives no push, which
            // avoids dividing by zero.
            float movement = mag > 0.0f ? movement_speed / mag : 0.0f;

            //increases movement bvased on angle found above
            velocity.X = velocity.X*drag + (movement * dx);
            // Drag damps the previous velocity each frame, so with drag 0.7 and acceleration 1 the
            // speed settles near 1 / 0.3, about 3.3, before clamping.
            velocity.Y = velocity.Y*drag - (movement * dy);

            //if magnitude of velocity exceeds a certain speed, change speed to max speed
            if (Math.Abs(velocity.X) > max_speed)
            {
                // Each axis is clamped on its own, so diagonal speed can reach max_speed times the
                // square root of 2.
                velocity.X = max_speed * Math.Sign(velocity.X);
            }
            if (Math.Abs(velocity.Y) > max_speed)
            {
                velocity.Y = max_speed * Math.Sign(velocity.Y);
            }

            //determines sprite effects
            if (velocity.X > 0.0f)
            {
                // Facing only changes when moving horizontally, so the last direction is kept
                // while velocity.X is zero.
                spriteEffect = SpriteEffects.FlipHorizontally;
            }
            else if (velocity.X < 0.0f)
            {
                spriteEffect = SpriteEffects.None;
            }

            //move current position
            position.X += velocity.X;
            position.Y += velocity.Y;

            // The float position is kept separately so sub-pixel motion accumulates instead of
            // being lost to integer truncation.
            dimensions.X = (int)position.X;
            dimensions.Y = (int)position.Y;

            //checks distance from current waypoint
            Rectangle nextWaypoint = new Rectangle((int)(waypoints[currentWaypoint].X - 4), (int)waypoints[currentWaypoint].Y - 4, 9, 9);


            //if intersects, come to halt, increase current waypoint
            if (dimensions.Intersects(nextWaypoint))
            {
                // Reaching the 9 by 9 box around the waypoint advances to the next one and wraps
                // to the first after the last; an empty waypoint list fails earlier, when it is
                // indexed.
                currentWaypoint = (currentWaypoint + 1) % waypoints.Count;
            }

            //collision check with grid
            CollisionCheck();

            //check one more time
            if (dimensions.Intersects(this.Room.player.dimensions))
            {
                // Checked again after movement and collision so contact made during this frame
                // recolours the player.
                this.Room.player.color = this.color;
            }
            


            // Runs last, after position and collision have been settled.
            base.Update(time, ks);

            
        }

        protected override void DrawLayer1(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            float l = GetLayer() + 0.5f;
            spriteBatch.Draw(tex, DrawingLoc(), source, color, 0, Vector2.Zero, spriteEffect, l);
        }

        //draws based on animation and Sprite effects which flips horizontally
        protected override void DrawLayer3(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            Color col = Color.White;
            float l = GetLayer();

            //shadow
            if (this.Room.backgroundColor.Equals(this.color))
            {
                col = this.color;
                // When it matches the background the enemy is drawn as a translucent shadow in its
                // own colour.
                col.A = (byte)shadowAlphaChannel;

            }


            spriteBatch.Draw(tex, DrawingLoc(), source, col, 0, Vector2.Zero, spriteEffect, l);
        }


        //override for stationary enemies, to disable all functions
        public override ICollection<GameObject> setFalling(ICollection<GameObject> currentList)
        {
            // Returns the list unchanged, so this enemy never joins a fall.
            return currentList;
        }

        public override ICollection<GameObject> canPushDir(float dir)
        {
            // An empty result means nothing is pushed along with this enemy.
            return new List<GameObject>();
        }




        public override GameObject Clone()
        {
            WaypointEnemy w = new WaypointEnemy();

            w.active = true;
            // The clone shares the same waypoints list instance and restarts at waypoint 0.
            w.Initialize(this.Room.level.PlayerRoom, targetSize, new Vector2(dimensions.X, dimensions.Y), anim.Textures(), movement_speed, max_speed, drag, color, waypoints);
            return w;
        }

    }


}
