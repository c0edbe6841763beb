/*
 * Runs the player character each tick: keys set horizontal velocity with drag, jumps and gravity,
 * earned flags allow color switches, and the animation is chosen before CollisionCheck moves the
 * player. CollisionCheck resolves the horizontal axis first, stopping or pushing against objects
 * of a different color, then the vertical axis, landing or hitting ceilings; Update then hands the
 * grid the pre-move rectangle. The camera is the room's FOV rectangle, moved through FocalPoint
 * and resized through Zoom. An Initialize overload must run before Update, since it builds the
 * animations and key map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spalva
{
    public class Player : GameObject
    {
        const int PAN_SPEED = 10;
        const int MIN_ZOOM = 200;
        const int RUN_RATE = 5;
        const int STAND_RATE = 4;
        const int PUSH_RATE = 4;
        const int JUMP_RATE = 3;
        const int PLAYERHEIGHT = 24;
        const int PLAYERWIDTH = 12;
        const int JUMP_WINDOW = 10;     // amt of game ticks after fall before being off the ground can't jump
        const int MOVE_CLIP = 24;

        public enum Attribute { MOVEMENT_SPEED, MAX_SPEED, JUMP_SPEED, DRAG }
        /// <summary>
        /// Colors earned in PrismEffect; each lets its color key switch the player to the matching
        /// level color once, after which the flag is cleared.
        /// </summary>
        public bool red, green, blue;
        /// <summary>
        /// Ticks since ground contact: CollisionCheck resets it to 0 on ground contact and Update
        /// increments it, so a jump is allowed only while it is below JUMP_WINDOW.
        /// </summary>
        int jumpCounter;

        public KeyMap keymap;

        /// <summary>
        /// jumpPressed stays set until both jump keys are released, so a held key cannot chain
        /// jumps; autoscroll is cleared by any pan key and restored by PanHome or Enter.
        /// </summary>
        bool canJump, jumpPressed, autoscroll;
        SpriteEffects spriteEffect;
        Animation standing, running, jumping, pushing;
        float scale;

        /// <summary>
        /// Puts the counter one past JUMP_WINDOW, so no jump is possible until ground contact
        /// resets it.
        /// </summary>
        public void setJumpWindow()
        {
            this.jumpCounter = JUMP_WINDOW + 1;
        }

        /// <summary>
        /// Defaults kept by the first Initialize overload; with them, holding a direction settles
        /// near 1 / (1 - 0.7) ≈ 3.3 pixels per tick, under max_speed.
        /// </summary>
        int movement_speed = 1;
        int max_speed = 4;
        float jump_speed = 8.0f;
        float drag = 0.7f;
        public int playerLevel = 3;

        public Player() : base() { color = Color.Black; }

        /// <summary>
        /// Top-left corner of the room's FOV; the setter clamps it so the view stays in
        /// Room.Bounds, e.g. bounds 0..1000 wide with a 400-wide view turns X 700 into min(max(700,
        /// 0), 600) = 600.
        /// </summary>
        Vector2 FocalPoint
        {
            get { return new Vector2(Room.FOV.Location.X, Room.FOV.Location.Y); }
            set
            {
                Room.FOV = new Rectangle((int)Math.Min(Math.Max(value.X, Room.Bounds.Left), Room.Bounds.Right - Room.FOV.Width),
                    (int)Math.Min(Math.Max(value.Y, Room.Bounds.Top), Room.Bounds.Bottom - Room.FOV.Height), Room.FOV.Width, Room.FOV.Height);
            }
        }

        /// <summary>
        /// FOV width. The setter keeps 4:3, clamps the width to MIN_ZOOM..room width, narrows it to
        /// 4/3 of the room height if the height would not fit, and shifts the corner by half the
        /// change to stay centered, e.g. 400 to 410 moves X by -5; the corner is clamped afterwards
        /// by the FocalPoint assignment in Update.
        /// </summary>
        public int Zoom
        {
            get { return Room.FOV.Width; }
            set
            {
                int newWidth = Math.Min(Room.Bounds.Width, Math.Max(value, MIN_ZOOM));
                int newHeight = newWidth * 3 / 4;
                if (newHeight > Room.Bounds.Height)
                {
                    newHeight = Room.Bounds.Height;
                    newWidth = newHeight * 4 / 3;
                }
                Room.FOV = new Rectangle(Room.FOV.X + (Room.FOV.Width - newWidth) / 2, Room.FOV.Y + (Room.FOV.Height - newHeight) / 2,
                    newWidth, (newWidth * 3) / 4);
            }
        }

        public void Initialize(Room room, int targetSize, Vector2 position, Texture2D[][] pushing, Texture2D[][] jumping, Texture2D[][] standing,
            Texture2D[][] running, int level)
        {
            Initialize(room, targetSize, position);
            this.dimensions = new Rectangle((int)position.X, (int)position.Y, PLAYERWIDTH, PLAYERHEIGHT);

            playerLevel = level;
            this.running = CreateAnim(running[level], 75, 75, 10, 3, RUN_RATE);
            this.running.RestartFrom(3);
            this.standing = CreateAnim(standing[level], 75, 75, 13, 4, STAND_RATE);
            this.jumping = CreateAnim(jumping[level], 75, 58, 3, 3, JUMP_RATE);
            this.jumping.RepeatFrom(2);
            this.pushing = CreateAnim(pushing[level], 75, 75, 10, 3, PUSH_RATE);
            this.scale = targetSize / 75f;
            this.anim = this.standing;
            this.keymap = new KeyMap();
            this.autoscroll = true;

            active = true;
        }

        public int MaxSpeed
        {
            set { max_speed = Math.Min(MOVE_CLIP, value); }
        }

        public float Drag
        {
            set { drag = value; }
        }

        public float JumpSpeed
        {
            set { jump_speed = value; }
        }

        public int MovementSpeed
        {
            set { movement_speed = Math.Min(MOVE_CLIP, value); }
        }
        
        // For generic attribute player
        public void Initialize(Room room, int targetSize, Vector2 position, Texture2D[][] pushing, Texture2D[][] jumping, Texture2D[][] standing, 
            Texture2D[][] running, float DRAG, int MAX_SPEED, float JUMP_SPEED, int MOVEMENT_SPEED, int level)
        {
            // Unlike the other overload, layout depends on level: level 3 gets 8 extra pixels of
            // hitbox width and 100-pixel frames and reuses the running sheet for jumping, while
            // level 0 matches the other overload's frame layout.
            Initialize(room, targetSize, position);
            this.playerLevel = level;   // must come before the rest of these

            this.Drag = DRAG;
            this.MaxSpeed = MAX_SPEED;
            this.JumpSpeed = JUMP_SPEED;
            this.MovementSpeed = MOVEMENT_SPEED;

            this.dimensions = new Rectangle((int)position.X, (int)position.Y, PLAYERWIDTH + (this.playerLevel == 3 ? 8 : 0), PLAYERHEIGHT);
            int dim = playerLevel == 3 ? 100 : 75;
            this.running = CreateAnim(running[playerLevel], dim, dim, playerLevel == 3 ? 4 : 10, playerLevel == 3 ? 2 : playerLevel == 0 ? 3 : 4, RUN_RATE);
            
            this.running.RestartFrom(3);
            this.standing = CreateAnim(standing[playerLevel], dim, dim, playerLevel == 0 ? 13 : 1, 4, STAND_RATE);

            this.jumping = CreateAnim(playerLevel != 3 ? jumping[playerLevel] : running[playerLevel], dim, playerLevel == 0 ? 58 : dim,
                playerLevel == 3 ? 4 : 3, playerLevel == 3 ? 2 : 3, JUMP_RATE);
            if (playerLevel != 3) this.jumping.RepeatFrom(2);
            
            this.pushing = CreateAnim(pushing[playerLevel], dim, dim, playerLevel == 3 ? 4 : 10, playerLevel == 3 ? 2 : playerLevel == 0 ? 3 : 4, PUSH_RATE);
            // Scale still divides by 75, so level 3's 100-pixel frames draw a third larger than
            // other levels.
            this.scale = targetSize / 75f;
            this.anim = this.standing;
            this.keymap = new KeyMap();
            this.autoscroll = true;

            active = true;
        }

        public override void Update(GameTime time, KeyboardState ks)
        {
            Rectangle oldDim = dimensions;
            jumpCounter++;

            // update velocity, horizontal movement, and raw jumping
            if (ks.IsKeyDown(keymap.Left))
            {
                // Drag decays the old velocity before the key adds movement_speed; from rest with
                // drag 0.7 and speed 1: -1, -1.7, -2.19, approaching -3.33, clipped to -max_speed
                // if it gets past it.
                velocity.X = velocity.X * drag - movement_speed;
                if (Math.Abs(velocity.X) > max_speed)
                    velocity.X = (-1) * max_speed;
            }
            else if (ks.IsKeyDown(keymap.Right))
            {
                velocity.X = velocity.X * drag + movement_speed;
                if (Math.Abs(velocity.X) > max_speed)
                    velocity.X = max_speed;
            }
            else
            {
                // Without a direction key velocity decays and snaps to 0 below 1, e.g. 3.3, 2.3,
                // 1.6, 1.1, then 0.8 snaps to 0; the exact zero lets the animation return to
                // standing.
                velocity.X = velocity.X * drag;
                if (Math.Abs(velocity.X) < 1)
                    velocity.X = 0;
            }
            if (!ks.IsKeyDown(keymap.Jump) && !ks.IsKeyDown(keymap.Jump2))
                jumpPressed = false;

            bool jumped = false;
            if (ks.IsKeyDown(keymap.Jump) || ks.IsKeyDown(keymap.Jump2))
            {
                // A jump needs canJump, a fresh press and fewer than JUMP_WINDOW ticks since
                // ground contact, which still allows a jump a few ticks after walking off an edge.
                if (canJump && !jumpPressed && jumpCounter < JUMP_WINDOW)
                {
                    // Holding JumpShort too gives a fixed jump speed of 6 instead of jump_speed.
                    if (ks.IsKeyDown(keymap.JumpShort))
                        velocity.Y = -6;
                    else
                        velocity.Y = (-1) * jump_speed;
                    canJump = false;
                    jumpPressed = true;

                    anim = jumping;
                    anim.Restart();
                    jumped = true;
                }
            }

            if (!jumped)
            {
                // In the tick after ground contact a resting player gets a steady downward 1
                // instead of accumulated gravity, so CollisionCheck's vertical probe still reaches
                // the floor and renews the contact.
                if (velocity.Y >= 0 && velocity.Y < 1 && jumpCounter < 2)
                {
                    velocity.Y = 1;
                }
                else
                {
                    velocity.Y += level.gravity;
                }

                if (Math.Abs(velocity.Y) > 25)
                    velocity.Y = Math.Sign(velocity.Y) * 25;
            }

            // change the color
            if (red && ks.IsKeyDown(keymap.PlayerColor1))
            {
                // At most one color change per tick, checked red, green, blue; clearing the flag
                // makes each earned color usable once.
                color = level.color1;
                red = false;
            }
            else if (green && ks.IsKeyDown(keymap.PlayerColor2))
            {
                color = level.color2;
                green = false;
            }
            else if (blue && ks.IsKeyDown(keymap.PlayerColor3))
            {
                color = level.color3;
                blue = false;
            }

            // Update animation
            if (velocity.X == 0 && anim == running)
            {
                standing.Restart();
                anim = standing;
            }
            if (velocity.X != 0 && anim == standing)
            {
                running.Restart();
                anim = running;
            }

            if (velocity.X < 0)
            {
                spriteEffect = SpriteEffects.FlipHorizontally;
            }
            if (velocity.X > 0)
            {
                spriteEffect = SpriteEffects.None;
            }
            
            CollisionCheck();
            Room.Grid.Update(this, oldDim, 1);


            // time to update the camera
            Vector2 movement = new Vector2(velocity.X, velocity.Y);     // copy the player's movement
            // Camera motion starts from the player's velocity so the view moves with the player
            // while panning; only the first held pan key in this order counts.
            if (ks.IsKeyDown(keymap.PanDown))
            {
                movement.Y += PAN_SPEED;
                autoscroll = false;
            }
            else if (ks.IsKeyDown(keymap.PanUp))
            {
                movement.Y -= PAN_SPEED;
                autoscroll = false;
            }
            else if (ks.IsKeyDown(keymap.PanLeft))
            {
                movement.X -= PAN_SPEED;
                autoscroll = false;
            }
            else if (ks.IsKeyDown(keymap.PanRight))
            {
                movement.X += PAN_SPEED;
                autoscroll = false;
            }
            else if (ks.IsKeyDown(keymap.PanHome))
            {
                autoscroll = true;
            }

            if (ks.IsKeyDown(keymap.ZoomOut))
            {
                Zoom += 10;
            }
            if (ks.IsKeyDown(keymap.ZoomIn))
            {
                Zoom -= 10;
            }

            if (autoscroll)
            {
                // BIG HACK coming down the pipe!!!!!!
                // so the boundaries refer to OUR position's loc (for X, Y), but our Focus's width/height, since we modify the width/height.
                // THIS HACK will ONLY WORK BECAUSE the width/height will remain constant

                Rectangle bounds = Room.Bounds;
                movement = new Vector2(Math.Min(bounds.Right, Math.Max(Room.Bounds.Left, dimensions.X - Room.FOV.Width / 2)) - FocalPoint.X,
                    Math.Min(Room.Bounds.Bottom, Math.Max(Room.Bounds.Top, dimensions.Y - Room.FOV.Height / 2)) - FocalPoint.Y);
                // Autoscroll moves at most 10 pixels per tick once the target is over 20 away,
                // e.g. an offset of (30, 40), length 50, becomes (6, 8); closer targets are
                // reached in one tick.
                if (movement.Length() > 20)
                {
                    movement.Normalize();
                    movement *= 10;
                }
            }
            FocalPoint += movement;

            base.Update(time, ks);
        }

        /// <summary>
        /// Turns the current color into an earned flag if the level allows it (red above level 0,
        /// green above 1, blue above 2), keeps flags already earned and resets the player to black.
        /// </summary>
        public void PrismEffect()
        {
            red = red || (playerLevel > 0 && color.Equals(Color.Red));
            green = green || (playerLevel > 1 && color.Equals(Color.Green));
            blue = blue || (playerLevel > 2 && color.Equals(Color.Blue));
            color = Color.Black;
        }

        public override void CollisionCheck()
        {
            bool groundCollision = false;
            float x = dimensions.X + velocity.X;        // represent bounds after movement
            float y = dimensions.Y + velocity.Y;
            // Objects to push: starts empty, becomes null once an unpushable blocker is met, and
            // then stays null because results are only added while it is non-null.
            ICollection<GameObject> objs = new List<GameObject>();
            ICollection<GameObject> collObjs;

            float dx = velocity.X;
            int sign = dx > 0 ? 1 : -1;

            // horizontal motion
            foreach (GameObject obj in Room.Grid.GetNeighbors(x, dimensions.Y))
            {
                if (obj.movingEnemy) continue;
                // position before HMove
                Rectangle newLoc;
                Rectangle oldLoc = obj.dimensions;
                if (objs != null && objs.Count() > 0)
                {
                    newLoc = new Rectangle((int)(velocity.X + dimensions.X + sign), dimensions.Y, dimensions.Width, dimensions.Height);   // player's position after horiz move + pushing
                }
                else
                {
                    newLoc = new Rectangle((int)(velocity.X + dimensions.X), dimensions.Y, dimensions.Width, dimensions.Height);   // player's position after horiz move
                }

                // solid-solid collision when moving
                if (oldLoc.Intersects(dimensions) && obj.color != color)
                {
                    // Already overlapping a differently colored object: motion stops and the
                    // method returns without moving. Objects of the player's own color never block
                    // or get pushed.
                    velocity.X = 0;
                    velocity.Y = 0;
                    return;
                }

                // solid-mobile
                if (oldLoc.Intersects(newLoc) && obj.color != color)
                {
                    // An unpushable object, or a null result from canPushDir, blocks the whole
                    // push.
                    if (obj.IsPushable())
                    {
                        collObjs = obj.canPushDir(sign);
                    }
                    else
                    {
                        collObjs = null;
                    }
                    if (collObjs == null)
                    {
                        objs = null;
                    }
                    if (objs != null)
                    {
                        foreach (GameObject o in collObjs)
                            objs.Add(o);
                    }

                    // case intersection without pushing
                    if (dx < 0)
                    {
                        // Clamps the move to stop flush with the obstacle, e.g. X 100, obstacle
                        // Right 95, velocity -8 gives max(-8, -5) = -5; the rightward branch
                        // mirrors it.
                        velocity.X = Math.Max(velocity.X, oldLoc.Right - dimensions.X);
                    }
                    else if (dx > 0)
                    {
                        velocity.X = Math.Min(velocity.X, oldLoc.Left - (dimensions.X + dimensions.Width));
                    }
                }
            }

            if (objs != null)
            {
                if (objs.Count() > 0)
                {
                    // Pushing: the player gains one extra pixel in the push direction and each
                    // pushed object gets a horizontal velocity of one pixel per tick that way.
                    this.velocity.X += sign;
                    if (this.anim != pushing)
                    {
                        pushing.Restart();
                    }
                    if (this.anim != jumping)
                    {
                        this.anim = pushing;
                    }
                }
                else
                {
                    if (this.anim == pushing)
                        this.anim = standing;
                }

                foreach (GameObject o in objs)
                {
                    o.velocity.X = sign;
                }
            }
            else
            {
                // A blocked push still plays the pushing animation unless mid-jump.
                if (this.anim != pushing)
                {
                    pushing.Restart();
                }
                if (this.anim != jumping)
                {
                    this.anim = pushing;
                }
            }

            // The horizontal move is applied, truncated to whole pixels, before the vertical probe
            // at the new X.
            dimensions.X += (int)velocity.X;
            Rectangle newObjLoc, playerLoc;
            foreach (GameObject obj in Room.Grid.GetNeighbors(dimensions.X, y))
            {
                if (obj.Equals(this)) continue;
                if (obj.movingEnemy) continue;
                newObjLoc = obj.dimensions;
                newObjLoc.X += (int)(obj.velocity.X);       // obj location after obj's own movement
                playerLoc = dimensions;

                if (newObjLoc.Intersects(dimensions) && obj.color != color)
                {
                    velocity.X = 0;
                    velocity.Y = 0;
                    return;
                }

                // A hit at the target Y that is not already an overlap at the current position is
                // a vertical contact.
                playerLoc.Y = (int)y;
                if (newObjLoc.Intersects(playerLoc) && obj.color != color && !newObjLoc.Intersects(dimensions))
                {
                    groundCollision = true;
                    // Only ground gives the jump back; a ceiling hit does not.
                    if (velocity.Y >= 0)
                    {
                        canJump = true;
                        jumpCounter = 0;
                    }

                    if (velocity.Y > 0 && anim == jumping)
                    {
                        if (velocity.X == 0)
                            anim = standing;
                        else
                            anim = running;

                        anim.Restart();
                    }

                    if (velocity.Y < 0)
                    {
                        // Ceiling: velocity becomes the gap to the object's bottom;
                        // groundCollision keeps the position from moving this tick.
                        velocity.Y = newObjLoc.Bottom - dimensions.Y;
                    }
                    else
                    {// when falling downwards
                        // Falling: snaps onto the object's top, e.g. bottom 190, top 200, velocity
                        // 15 moves 10; Math.Max stops an already touching player from moving up,
                        // and velocity then resets to 0.
                        velocity.Y = Math.Max(newObjLoc.Top - dimensions.Bottom, 0);
                        dimensions.Y += (int)velocity.Y;
                        velocity.Y = 0;
                    }
                }
            }
            if (!groundCollision)
            {
                dimensions.Y += (int)velocity.Y;
            }

            base.CollisionCheck();
            return;
        }

        Rectangle PlayerDrawingLoc(Rectangle source)
        {
            // Centers the scaled frame in the drawing rectangle; the +1 rounds the vertical
            // centering and level 3 is raised by three room-scaled pixels.
            Rectangle loc = DrawingLoc();
            int width = (int)(source.Width * Room.Scale() * scale);
            int height = (int)(source.Height * Room.Scale() * scale);
            return new Rectangle(loc.X + (loc.Width - width) / 2, loc.Y + (loc.Height - height + 1) / 2 - (int)(playerLevel == 3 ? Room.Scale() * 3 : 0), width, height);
        }

        public override void Destroy()
        {
        }

        protected override void DrawLayer1(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            // Black is drawn gray, and the body is mostly transparent while Room.movePlayer is
            // set.
            Color c = color;
            if (c.Equals(Color.Black)) c = Color.Gray;
            if (Room.movePlayer) c.A = 63;

            spriteBatch.Draw(tex, PlayerDrawingLoc(source), source, c, 0, new Vector2(0, 0), spriteEffect, 1);
        }

        protected override void DrawLayer2(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            Color c = Color.Black;
            c.A = 170;
            if (Room.movePlayer) c.A = 31;
            spriteBatch.Draw(tex, PlayerDrawingLoc(source), source, c, 0, new Vector2(0, 0), spriteEffect, 1);
        }

        protected override void DrawLayer3(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            if (playerLevel == 3) return;

            Color spriteColor = Color.White;
            spriteBatch.Draw(tex, PlayerDrawingLoc(source), source, spriteColor, 0, new Vector2(0, 0), spriteEffect, 1);
        }

        protected override void DrawLayer4(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            Color spriteColor = Color.White;
            spriteBatch.Draw(tex, PlayerDrawingLoc(source), source, spriteColor, 0, new Vector2(0, 0), spriteEffect, 1);
        }

        /// <summary>
        /// An empty, non-null list: in CollisionCheck's logic a null result blocks a push, while an
        /// empty one adds nothing to push.
        /// </summary>
        public override ICollection<GameObject> canPushDir(float dir)
        {
            return new List<GameObject>();
        }

        /// <summary>
        /// Places the player on the path before transitioning edit mode
        /// </summary>
        public GameObject Enter()
        {
            // Shows standing, restores autoscroll and centers the view on the player, with the
            // FocalPoint setter clamping it to the room.
            anim = standing;
            anim.Restart();
            autoscroll = true;
            active = true;
            FocalPoint = new Vector2(dimensions.X - Room.FOV.Width / 2, dimensions.Y - Room.FOV.Height / 2);
            return this;
        }
    }
}
