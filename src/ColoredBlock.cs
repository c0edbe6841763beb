using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Spalva
{
    class ColoredBlock : GameObject
    {


        #region state
        private bool canPush;
        private bool canFall;
        private bool invisible;
        private Texture2D mask;
        /// <summary>
        /// Sentinel colour marking a shadow block; colours are compared exactly, so only this value
        /// triggers the shadow drawing paths.
        /// </summary>
        private Color nullColor = new Color(0.01f, 0.01f, 0.01f, 0.01f);


        #endregion

        #region API



        //simple constructor
        public ColoredBlock() 
            : base()
        {

        }

        //initialize, keeps the magical 75/3 for dimensions because they're always the same
        public void Initialize(Room room, int targetSize, Vector2 position, Color color, Texture2D mask, Texture2D[] tex, bool canPush, bool canFall, bool invisible)
        {
            //standard variable things
            base.Initialize(room, (int)(tex[2].Width / 3.0f), position);

            // Base draw depth for blocks; DrawLayer3 offsets it further.
            layer = 0.5f;
            
            this.color = color;

            //animation textures
            anim = CreateAnim(tex);

            //create unique mask if called for, else default mask
            if (mask == null)
            {
                // A null mask selects the level's shared defaultmask at draw time, so the mask
                // field stays null.
                defaultMask = true;
            }
            else
            {
                defaultMask = false;
                this.mask = mask;
            }
            // Height is set after base.Initialize and comes from the third texture at one third
            // scale, as the width does.
            dimensions.Height = (int)(tex[2].Height / 3.0f);
            this.invisible = invisible;
            this.canPush = canPush;
            this.canFall = canFall;
            if (canFall)
                fallRate = 1.0f;
        }





        //update, but moves don't matter as much because the color doesn't move.
        public override void Update(GameTime time, KeyboardState ks)
        {

            //if color matches the background, the block is inactive
            if (color.Equals(this.Room.backgroundColor))
            {
                // A block matching the background stays where it is and any pending push is
                // dropped.
                velocity.X = velocity.Y = 0;
                return;
            }

            //move x
            dimensions.X += (int)velocity.X;

            // Velocity is applied once and then zeroed, so a push moves the block for a single
            // frame only.
            velocity.X = 0;
            pushed = false;
            // Per-frame push and fall flags are reset here, so they must be set again each frame
            // before this runs.
            fellSet = false;
            fellChecked = false;

            //move y
            dimensions.Y += (int)velocity.Y;

            velocity.Y = 0;

            // Runs after the manual moves.
            base.Update(time, ks);

        }





        //clone for level loader
        public override GameObject Clone()
        {
            ColoredBlock c = new ColoredBlock();
            c.active = true;
            //moves to level loader method
            c.Initialize(this.Room.level.PlayerRoom, targetSize, new Vector2(dimensions.X, dimensions.Y), color, mask, anim.Textures(), canPush, canFall, invisible);
            return c;
        }





        //overrides for falling and pushing
        public override bool IsPushable()
        {
            return canPush;
        }




        public override bool CanFall()
        {
            return canFall;
        }




        #endregion

        #region Draw calls



        protected override void DrawLayer1(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            if (!invisible)
            {
                //default mask is in level because I'm lazy, but it should be there
                if (defaultMask)
                    spriteBatch.Draw(Room.level.defaultmask, DrawingLoc(), null, Color.Black, 0, Vector2.Zero, SpriteEffects.None, 0f);

                //otherwise, special mask color is black because it doesn't matter because we can easily check null
                else
                    spriteBatch.Draw(mask, DrawingLoc(), null, Color.Black, 0, Vector2.Zero, SpriteEffects.None, 0f);
            }
        }





        //grayscale
        protected override void DrawLayer2(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
        {
            if (!invisible)
            {
                //initially green checks if it's grayscale or one of the gradients.  If not grayscale (a < 50), make it overly green
                //so when we apply the gradient it's active.  In other words, there shouldn't be any non-green part of the gradient
                Color col = Color.Green;
                // A green block is drawn with the green channel at full value, so it reads as
                // fully green.
                if (color.Equals(Color.Green))
                    col.G = 255;

                //if color is null color, achieve shadow effect by resetting col to black
                else if (color.Equals(nullColor)) 
                    col = Color.Black;

                //else if a true gradient block, set to its color.
                else
                    col = color;

                //draw with the color within either masks
                if (defaultMask)
                    spriteBatch.Draw(Room.level.defaultmask, DrawingLoc(), null, col, 0, Vector2.Zero, SpriteEffects.None, 0f);
                else
                    spriteBatch.Draw(mask, DrawingLoc(), null, col, 0, Vector2.Zero, SpriteEffects.None, 0f);
            }
        }






        //Layer 5 draw, this is where things gets clunky
        protected override void DrawLayer3(SpriteBatch spriteBatch, Rectangle source, Texture2D tex) 
        {
            float l = this.GetLayer(); //computes layer initially

            if (!invisible) //if invisible, do nothing.  Horrible logic, I know
            {
                if (color.Equals(nullColor)) //if color is nullColor
                {
                    //Two step algorithm:  First, draw black tile with white border.  Start at 0.4f so the up - down comparison matches
                    //Note we don't draw the black mask because we need transparency to mask the black away so our actual object overlaps
                    //perfectly with the manually drawn black square border.  Second, draw the actual mask on a deeper layer (anim has the most uniform black transparency)
                    if (defaultMask)
                        spriteBatch.Draw(Room.level.defaultmask, DrawingLoc(), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, l + 0.4f);
                    else
                        spriteBatch.Draw(mask, DrawingLoc(), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, l + 0.4f);

                    //draw anim on deeper layer
                    spriteBatch.Draw(tex, DrawingLoc(), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, l + 0.48f);
                }

                else //if not color null
                {
                    Color col = Color.White;

                    //if background matches black, set color to custom color and make it transparent.  Make it also decrement layer so players don't show up
                    //in the background, although that's not what tipped me off
                    if (Room.backgroundColor.Equals(color))
                    {
                        col = color;
                        col.A = (byte)shadowAlphaChannel;
                        // The shadow is moved 0.25 shallower so it sorts apart from other sprites
                        // at the block's usual depth.
                        l -= 0.25f;
                    }

                    //draw at specified layer
                    spriteBatch.Draw(tex, DrawingLoc(), null, col, 0, Vector2.Zero, SpriteEffects.None, l);
                }

            }
        }

        #endregion


    }
}
