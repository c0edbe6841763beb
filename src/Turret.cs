/*
 * An enemy that owns a list of bullets, updates each bullet during its own Update, and draws them
 * when asked through DrawBullets. Bullets ask for removal through removeBullet, which only queues
 * them. The queue is emptied after the update loop finishes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spalva
{
    public class Turret : Enemy
    {
        protected const int maxBullets = 100;
        protected ICollection<Bullet> bullets;
        private Queue<Bullet> bulletsToDelete; //We do this so that the bullets aren't deleted while they are updating, which would end in an error
        protected float rateOfFire; //In seconds
        protected float firedLast; //In seconds

        protected float bulletSpeed;
        public Texture2D[] bulletTex;
        protected int bulletSize;

        public Turret()
            : base()
        {
        }

        public void Initialize(Room room,
                               int targetSize,
                               Vector2 position,
                               Color color,
                               float rateOfFire,
                               float bulletSpeed,
                               Texture2D[] bulletTex,
                               int bulletSize,
                               Texture2D[] tex)
        {
            // Must run first, because CreateAnim below sizes the animation from the dimensions
            // this call sets.
            base.Initialize(room, targetSize, position);
            this.color = color;
            this.rateOfFire = rateOfFire;
            this.bulletSpeed = bulletSpeed;
            this.bulletTex = bulletTex;
            this.bulletSize = bulletSize;

            this.firedLast = 0;
            bullets = new List<Bullet>();
            bulletsToDelete = new Queue<Bullet>();
            anim = CreateAnim(tex);
        }

        /* This method removes the bullet from the bullets list. */
        public void removeBullet(Bullet toRemove)
        {
            bulletsToDelete.Enqueue(toRemove);
        }

        /* This method updates the turret and its bullets. */
        public override void Update(GameTime time, KeyboardState ks)
        {
            base.Update(time, ks);

            foreach (Bullet b in bullets)
            {
                b.Update(time, ks);
            }

            // Also removes bullets that queued themselves while updating in the loop just above.
            while (bulletsToDelete.Count > 0)
                bullets.Remove(bulletsToDelete.Dequeue());
        }

        /// <summary>
        /// Declared virtual rather than override, so it hides GameObject.DrawLayer. Only calls made
        /// through a Turret-typed reference run this version, and this version has no null check on
        /// anim.
        /// </summary>
        public virtual void DrawLayer(int i, SpriteBatch spriteBatch)
        {
            anim.DrawNext(i-1, spriteBatch);
        }

        protected override void DrawLayer1(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
        }

        /// <summary>
        /// Draws every bullet still in the list at the requested layer, then calls the base class's
        /// drawing, which does nothing.
        /// </summary>
        public override void DrawBullets(int i, SpriteBatch sb)
        {
            foreach (Bullet b in bullets)
            {
                b.DrawLayer(i, sb);
            }
            base.DrawBullets(i, sb);
        }
    }
}
