using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Spalva
{
    /// <summary>
    /// Game state is really just a note of what to draw and how to handle it
    /// </summary>
    public abstract class GameState
    {
        public static String fileName;

        private CutScene scene;
        public CutScene Scene
        {
            get {return scene;}
            set 
            {
                // The first scene assigned is kept. Later assignments are handed on to that
                // scene's own Scene property, which chains scenes one after another.
                if (scene == null)
                    scene = value;
                else 
                    scene.Scene = value;
            }
        }

        public abstract Room PlayerRoom { get; set; }

        protected GameState() { }

        public abstract void Update(GameTime gameTime, KeyboardState keys);
        public abstract void Draw(SpriteBatch sb);
    }
}
