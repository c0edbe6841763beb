/*
 * A scenery block whose behavior comes from three flags set in Initialize: pushable, able to fall
 * (which also sets fallRate to 1) and invisible (never drawn). Each Update applies the current
 * velocity to its position one axis at a time, zeroes it, and clears the pushed and fall flags
 * before the base update runs.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Spalva;

namespace Spalva
{
    class EnvironmentBlock : GameObject
    {
        bool canPush;
        bool canFall;
        bool invisible;

        public EnvironmentBlock()
        {

        }

        public void Initialize(Room room, int targetSize, Vector2 position, Texture2D[] tex, bool canPush, bool canFall, bool invisible)
        {
            Initialize(room, targetSize, position);
            anim = CreateAnim(tex);
            this.invisible = invisible;

            this.canPush = canPush;
            this.canFall = canFall;
            if (canFall)
                fallRate = 1;
        }

        protected override void DrawLayer1(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            if (invisible)
                return;
            spriteBatch.Draw(tex, DrawingLoc(), dimensions, Color.White, 0.0f, new Vector2(0, 0), SpriteEffects.None, 1f);
        }

        public override void Update(GameTime time, KeyboardState ks)
        {
            dimensions.X += (int)velocity.X;
            velocity.X = 0;
            // The pushed and fall flags are cleared between the X and Y moves, so each frame
            // starts with them unset.
            pushed = false;
            fellSet = false;
            fellChecked = false;
            dimensions.Y += (int)velocity.Y;
            velocity.Y = 0;


            base.Update(time, ks);
        }



        public override GameObject Clone()
        {
            EnvironmentBlock e = new EnvironmentBlock();
            // This restarts the block's own animation, not only the clone's, before its textures
            // are copied. The clone goes into the player's current room and is marked active.
            anim.Restart();
            e.Initialize(this.Room.level.PlayerRoom, targetSize, new Vector2(dimensions.X, dimensions.Y), anim.Textures(), canPush, canFall, invisible);
            e.active = true;
            return e;
        }

        public override bool IsPushable()
        {
            return canPush;
        }
        public override bool CanFall()
        {
            return canFall;
        }
    }
}
