/*
 * Shows a full-screen picture with a queue of text lines drawn over it, one line at a time. Each
 * key press accepted after a cooldown drops the front line, and a press with the queue empty tells
 * the engine to move to the next level. Text size and position are scaled by the window width
 * against an 800-pixel reference width.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Spalva
{
    public class CutScene : GameState
    {
        /// <summary>
        /// Number of updates that ignore input after a line is dropped. The counter starts at 20
        /// and is decremented after the check, so the first press is accepted on the 22nd Update,
        /// when the counter reads -1.
        /// </summary>
        private const int COOLDOWN = 20;
        private Texture2D art; 
        private Queue<String> text;
        private int cooldown;
        private Engine game;

        private Color c;
        private Vector2 p;
        private SpriteFont font;
        private float scale;

        public void SetTextColor(Color c)
        {
            this.c = c;
        }
        
        /// <summary>
        /// Takes a position in the 800-wide reference frame. With a 1600-pixel window, scale is 2,
        /// so (100, 50) is stored as (200, 100).
        /// </summary>
        public void SetTextPos(Vector2 p) 
        {
            this.p = p * scale;
        }

        public void SetFont(SpriteFont font)
        {
            this.font = font;
        }

        /// <summary>
        /// The font must already be set, by the three-argument constructor or by SetFont, because
        /// Draw renders the front line with it.
        /// </summary>
        public void AddText(string text)
        {
            if (font == null)
                throw new Exception("Can not add text to Cut Scene with no font given.");
            this.text.Enqueue(text);
        }

        public CutScene(Engine game, Texture2D art, SpriteFont font)
        {
            scale = game.Window.ClientBounds.Width / 800f;
            this.font = font;
            this.p = new Vector2(10 , 10);
            this.c = Color.White;

            this.game = game;
            this.art = art;
            this.text = new Queue<string>();
            cooldown = COOLDOWN;
        }

        public CutScene(Engine game, Texture2D art)
        {
            this.scale = game.Window.ClientBounds.Width / 800f;
            this.font = null;
            this.p = new Vector2(10, 10);
            this.c = Color.White;

            this.game = game;
            this.art = art;
            this.text = new Queue<string>();
            cooldown = COOLDOWN;
        }

        public override void Update(GameTime gameTime, KeyboardState keys)
        {
            if (keys.GetPressedKeys().Length > 0 && cooldown < 0)
            {
                if (this.text.Count > 0)
                {
                    text.Dequeue();
                    cooldown = COOLDOWN;
                }
                else
                {
                    game.NextLevel();
                }
            }
            cooldown--;
        }
        
        public override void Draw(SpriteBatch sb)
        {
            sb.Begin();
            Rectangle r = game.Window.ClientBounds;
            // ClientBounds holds the window's place on the desktop. Zeroing X and Y keeps only the
            // size, so the art covers the whole back buffer.
            r.X = r.Y = 0;
            if (art == null)
            {
                sb.GraphicsDevice.Clear(Color.Black);
            }
            else
            {
                sb.Draw(art, r, Color.White);
            }
            if (text.Count > 0)
            {
                sb.DrawString(font, text.Peek(), p, this.c, 0, new Vector2(), scale, SpriteEffects.None, 0);
            }
            sb.End();
        }
    
        public override Room PlayerRoom
        {
            get
            {
                return null;
            }
            set
            { }
        }
    }
}
