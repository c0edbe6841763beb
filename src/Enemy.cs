using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spalva
{
    /* Base Class for all enemies. */
    public abstract class Enemy : GameObject
    {
        /// <summary>
        /// Enemies share GameObject's update rules, including destruction when they fall out of the
        /// room.
        /// </summary>
        public Enemy() : base() { }

        public virtual void Initialize(Room room,
                            int targetSize,
                            Vector2 position)
        {
            base.Initialize(room, targetSize, position);
        }

        public override void Update(GameTime time, KeyboardState ks)
        {
            base.Update(time, ks);
        }

        /* This method helps the turret class draw the bullets at the correct layer. */
        public virtual void DrawBullets(int i, SpriteBatch sb)
        { }
    }
}
