/*
 * A turret that turns an aim angle each tick and fires bullets along it, with 0 degrees pointing
 * right and 90 up the screen. Update tracks the player, spins freely, or sweeps between minAngle
 * and maxAngle in step with the firing cycle, then advances the sprite with the reload and fires;
 * the draw layers rotate the sprite to the same angle.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spalva
{
    public class RotatingTurret : Turret
    {
        const int FRAMES = 9;

        bool followPlayer;
        int minAngle, maxAngle;
        float rotationSpeed;
        float currentAngle;
        bool direction;     // true for positive rotation, false for negative
        bool freeRotation;
        float lastFiredAngle; // the latest angle that a bullet was fired.

        int frame;

        public RotatingTurret() { }

        public void Initialize(Room room, Texture2D[] tex, int targetSize, Vector2 position, Color color, float rateOfFire, float bulletSpeed,
            Texture2D[] bulletTex, int bulletSize, bool followPlayer, int minAngle, int maxAngle, float rotationSpeed, bool freeRotation,
            bool direction)
        {
            Initialize(room, targetSize, position, color, rateOfFire, bulletSpeed, bulletTex, bulletSize, tex);
            this.layer = .23f;
            
            this.followPlayer = followPlayer;
            // The range is ordered and the step capped at its width, e.g. angles 90 and 30 with
            // speed 100 give 30..90 and step 60.
            this.minAngle = Math.Min(minAngle, maxAngle);
            this.maxAngle = Math.Max(minAngle, maxAngle);
            this.rotationSpeed = Math.Min(this.maxAngle - this.minAngle, rotationSpeed);
            this.currentAngle = this.minAngle;
            this.direction = true;
            this.freeRotation = freeRotation;
            // The direction argument only applies to free rotation; sweeping always starts upward
            // from minAngle.
            if (freeRotation)
            {
                this.direction = direction;
            }

            this.lastFiredAngle = this.minAngle;

            this.anim = CreateAnim(tex, 75, 75, FRAMES, 3);
            this.frame = 2;
        }

        public override GameObject Clone()
        {
            RotatingTurret turret = new RotatingTurret();
            turret.Initialize(Room.level.PlayerRoom, this.anim.Textures(), this.targetSize, new Vector2(dimensions.X, dimensions.Y), 
                this.color, this.rateOfFire, this.bulletSpeed, this.bulletTex, this.bulletSize, this.followPlayer,
                this.minAngle, this.maxAngle, this.rotationSpeed, this.freeRotation, this.direction);
            turret.active = true;
            return turret;
        }

        public override void Update(GameTime time, KeyboardState ks)
        {
            // A turret matching the background color neither turns, animates nor fires.
            if (color.Equals(Room.backgroundColor)) return;

            base.Update(time, ks);

            // only sort of works.  Overshoots sometimes, and rotates away from player if moving too fast
            if (followPlayer)
            {
                float changeTotalX = Room.player.dimensions.X - dimensions.X;
                float changeTotalY = this.dimensions.Y - Room.player.dimensions.Y;     // positive value indicates facing to the right of north
                if (changeTotalX == 0f) changeTotalX = 0.01f;   // mathematical hack so that we don't get weirdness under division
                // Angle from the X axis in degrees, then placed in its quadrant; screen Y grows
                // downward, so a player 10 right and 10 above gives 45, and 10 left and 10 below
                // gives 225.
                float targetAngle = (float)Math.Atan(Math.Abs(changeTotalY) / Math.Abs(changeTotalX));
                targetAngle *= 180 / (float)Math.PI;
                if (changeTotalX > 0)
                {
                    if (changeTotalY <= 0)
                        targetAngle = 360 - targetAngle;
                }
                else
                {
                    if (changeTotalY > 0)
                        targetAngle = 180 - targetAngle;
                    else
                        targetAngle = 180 + targetAngle;
                }

                // A wrapped difference over 180 means the target is counterclockwise, so the angle
                // grows, snapping to the target if a step would pass it: current 10, target 40,
                // speed 5 gives 15; speed 35 gives 5, under 180, and snaps to 40.
                if ((currentAngle - targetAngle + 360) % 360 > 180)
                {
                    if ((currentAngle - targetAngle + rotationSpeed + 360) % 360 < 180)
                        currentAngle = targetAngle;
                    else
                        currentAngle += rotationSpeed;
                }
                else
                {
                    // The clockwise case mirrors it; +720 keeps the operand positive for the
                    // remainder.
                    if ((currentAngle - targetAngle - rotationSpeed + 720) % 360 > 180)
                        currentAngle = targetAngle;
                    else
                        currentAngle -= rotationSpeed;
                }
                currentAngle = (currentAngle + 360) % 360;
            }
            else
            {
                if (freeRotation)
                {
                    if (direction) currentAngle = (currentAngle + rotationSpeed + 360) % 360;
                    else currentAngle = (currentAngle - rotationSpeed + 360) % 360;
                }
                else
                {
                    if (direction)
                    {
                        // The step is spread over the first half of the firing cycle, then held at
                        // lastFiredAngle + rotationSpeed; rateOfFire 60 and speed 20 add about
                        // 0.67 per tick for 30 ticks.
                        if (firedLast * 2 < rateOfFire)
                            currentAngle += rotationSpeed / (rateOfFire / 2f);
                        else
                            currentAngle = lastFiredAngle + rotationSpeed;
                        if (currentAngle > maxAngle)
                        {
                            // Overshoot reflects off the limit and flips direction; lastFiredAngle
                            // reflects too so the hold matches: max 90, last 80, angle 100 becomes
                            // 80 with last 100, and 100 - 20 = 80.
                            currentAngle = 2 * maxAngle - currentAngle;
                            direction = false;
                            lastFiredAngle = maxAngle * 2 - lastFiredAngle;
                        }
                    }
                    else
                    {
                        if (firedLast * 2 < rateOfFire)
                            currentAngle -= rotationSpeed / (rateOfFire / 2f);
                        else
                            currentAngle = lastFiredAngle - rotationSpeed;
                        if (currentAngle < minAngle)
                        {
                            currentAngle = 2 * minAngle - currentAngle;
                            direction = true;
                            lastFiredAngle = minAngle * 2 - lastFiredAngle;
                        }
                    }
                }
            }

            // At most one frame per tick toward the frame matching reload progress, wrapping after
            // the last one.
            if (frame < (int)(FRAMES * firedLast / rateOfFire))
            {
                anim.Tick();
                frame++;
                frame %= FRAMES;
            }

            // fire bullets
            if (firedLast < rateOfFire)
            {
                // A shot fires on the tick after firedLast reaches rateOfFire, if the bullet count
                // is within maxBullets.
                firedLast++;
            }
            else if (bullets.Count <= maxBullets)
            {
                firedLast = 0;
                this.lastFiredAngle = this.currentAngle;

                // fire bullet
                float x = (float)Math.Sin((currentAngle + 90) * Math.PI / 180);
                // x and y equal cos a and -sin a, a unit vector, so 0 fires right and 90 up; mult
                // therefore equals bulletSpeed.
                float y = (float)Math.Cos((currentAngle + 90) * Math.PI / 180);
                float length = (float)Math.Sqrt(x * x + y * y);
                float mult = bulletSpeed / length;

                Bullet bullet = new Bullet();
                bullet.Initialize(this.Room, color, bulletSize,
                    new Vector2(dimensions.X + dimensions.Width / 2 - bulletSize / 2, dimensions.Y + dimensions.Height / 2 - bulletSize / 2),
                    this, new Vector2(x * mult, y * mult), bulletTex);
                bullets.Add(bullet);
            }
        }

        protected override void DrawLayer1(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            // Shifted to the center because the sprite rotates about its own center; rotation
            // -(angle - 90) in radians means the stored texture faces 90 degrees.
            Rectangle loc = DrawingLoc();
            loc.X += loc.Width / 2;
            loc.Y += loc.Height / 2;

            spriteBatch.Draw(tex, loc, source, color, (-1) * (currentAngle - 90) / 180 * 3.14159f, new Vector2(source.Width / 2, source.Height / 2), SpriteEffects.None, 0);
        }

        protected override void DrawLayer3(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            Rectangle loc = DrawingLoc();
            loc.X += loc.Width / 2;
            loc.Y += loc.Height / 2;

            Color spriteColor = Color.White;
            float layer = GetLayer();

            // Background-colored turrets draw as a shadow in their own color at
            // shadowAlphaChannel.
            if (Room.backgroundColor.Equals(color))
            {
                spriteColor = this.color;
                spriteColor.A = (byte)shadowAlphaChannel;
            }

            spriteBatch.Draw(tex, loc, source, spriteColor, (-1) * (currentAngle - 90) / 180 * 3.14159f, new Vector2(source.Width / 2, source.Height / 2), SpriteEffects.None, layer);
        }
    }
}
