/*
 * A turret at a fixed position that shoots in any of four directions, set by flags given at
 * Initialize. Each Update counts frames up to rateOfFire and then fires one bullet from its centre
 * for each enabled direction, unless the bullet list is already past its cap. A turret whose
 * colour matches the room background does nothing in Update. The drawing methods draw the turret
 * in its colour and a shadow tinted with that colour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Spalva
{
    public class StationaryTurret : Turret
    {
        /// <summary>
        /// Direction flags: N shoots up (negative y), S down, E right, W left; any mix is allowed.
        /// </summary>
        private bool N;
        private bool S;
        private bool E;
        private bool W;

        public StationaryTurret()
            : base()
        {
        }

        public void Initialize(Room room, Texture2D[] tex, int targetSize, Vector2 position, Color color, 
                                float rateOfFire, float bulletSpeed, Texture2D[] bulletTex, int bulletSize,
                                bool N, bool S, bool E, bool W)
        {
            // Shared turret setup runs first; the layer and animation set afterwards replace
            // whatever it gave them.
            Initialize(room, targetSize, position, color, rateOfFire, bulletSpeed, bulletTex, bulletSize, tex);
            this.layer = 0.26f;
            this.N = N;
            this.S = S;
            this.E = E;
            this.W = W;
            anim = CreateAnim(tex);
        }

        public override void Update(GameTime time, KeyboardState ks)
        {
            // A turret that matches the background colour is inactive.
            if (color.Equals(Room.backgroundColor)) return;

            // Only turrets with a colour different from the background reach the base update and
            // firing.
            base.Update(time, ks);

            // After a shot resets firedLast to 0, the next shot comes rateOfFire + 1 updates
            // later; for example, 30 gives one volley every 31 updates.
            if (firedLast < rateOfFire)
            {
                firedLast++;
            }
            else
            {
                // Stop bullets after a certain limit because slow computers.
                if (bullets.Count > maxBullets) return;

                firedLast = 0;

                if (W)
                {
                    Bullet newBullet = new Bullet();
                    // The bullet starts centred on the turret. For dimensions (100,200,32,32) and
                    // bulletSize 8, it starts at (112,212).
                    newBullet.Initialize(Room, color, bulletSize, new Vector2(dimensions.X + dimensions.Width / 2 - (bulletSize / 2), dimensions.Y + dimensions.Height / 2 - (bulletSize / 2)), this, new Vector2(-1 * bulletSpeed, 0), bulletTex);
                    bullets.Add(newBullet);
                }

                if (E)
                {
                    Bullet newBullet = new Bullet();
                    newBullet.Initialize(Room, color, bulletSize, new Vector2(dimensions.X + dimensions.Width / 2 - (bulletSize / 2), dimensions.Y + dimensions.Height / 2 - (bulletSize / 2)), this, new Vector2(bulletSpeed, 0), bulletTex);
                    bullets.Add(newBullet);
                }

                if (N)
                {
                    Bullet newBullet = new Bullet();
                    newBullet.Initialize(Room, color, bulletSize, new Vector2(dimensions.X + dimensions.Width / 2 - (bulletSize / 2), dimensions.Y + dimensions.Height / 2 - (bulletSize / 2)), this, new Vector2(0, -1 * bulletSpeed), bulletTex);
                    bullets.Add(newBullet);
                }

                if (S)
                {
                    Bullet newBullet = new Bullet();
                    newBullet.Initialize(Room, color, bulletSize, new Vector2(dimensions.X + dimensions.Width / 2 - (bulletSize / 2), dimensions.Y + dimensions.Height / 2 - (bulletSize / 2)), this, new Vector2(0, bulletSpeed), bulletTex);
                    bullets.Add(newBullet);
                }
            }
        }

        protected override void DrawLayer1(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            base.DrawLayer1(spriteBatch, source, tex);

            // Tinted with the turret colour at layer depth 0, after whatever the base class draws.
            spriteBatch.Draw(tex, DrawingLoc(), null, color,
                                0, new Vector2(0, 0), SpriteEffects.None, 0);
        }

        /// <summary>
        /// Ignore inherited documentation from GameObject.  Draws the shadow.
        /// </summary>
        protected override void DrawLayer3(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            // A turret matching the background casts a white shadow; any other colour gives a
            // shadow in that colour with alpha shadowAlphaChannel.
            Color drawColor = Color.White;
            float layer = GetLayer();
            if (!Room.backgroundColor.Equals(color))
            {
                drawColor = color;
                drawColor.A = (byte)shadowAlphaChannel;
            }

            spriteBatch.Draw(tex, DrawingLoc(), null, drawColor,
                                0, new Vector2(0, 0), SpriteEffects.None, layer);
        }

        public override GameObject Clone()
        {
            StationaryTurret clone = new StationaryTurret();
            clone.active = true;
            // The copy goes into the player's current room, not this turret's room, with the same
            // textures, firing settings, position and directions.
            clone.Initialize(Room.level.PlayerRoom, anim.Textures(), targetSize, new Vector2(dimensions.X, dimensions.Y), color, rateOfFire, bulletSpeed, bulletTex, bulletSize, N, S, E, W);
            
            return clone;
        }
    }
}
