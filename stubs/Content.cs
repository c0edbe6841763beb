// Stand-in for the XNA 3.1 framework: loads the game's assets from plain files instead of compiled
// .xnb content. Written from the game's calls.
using System;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public ContentManager(IServiceProvider serviceProvider)
        {
        }

        public string RootDirectory { get; set; }

        /// <summary>
        /// Texture2D: RootDirectory + asset + ".png"; SpriteFont: ".spritefont"; Song: ".wav".
        /// A missing file throws FileNotFoundException.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string path = (RootDirectory + assetName).Replace('\\', Path.DirectorySeparatorChar);
            if (typeof(T) == typeof(Texture2D)) return (T)(object)Texture2D.FromFile(null, path + ".png");
            if (typeof(T) == typeof(SpriteFont)) return (T)(object)new SpriteFont(path + ".spritefont");
            if (typeof(T) == typeof(Song)) return (T)(object)new Song(path + ".wav");
            throw new NotSupportedException(typeof(T).Name);
        }
    }
}
