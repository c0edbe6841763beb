// Stand-in for the XNA 3.1 framework: colours, textures, fonts and a SpriteBatch that draws with
// System.Drawing into the game window's back buffer. Written from the game's calls.
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Drawing = System.Drawing;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, BackToFront }
    public enum SaveStateMode { None }
    public enum SpriteEffects { None, FlipHorizontally }

    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public Color(float r, float g, float b, float a) : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a)) { }

        static byte ToByte(float f)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255f);
        }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }

        internal uint Packed { get { return (uint)(A << 24 | R << 16 | G << 8 | B); } }

        public static bool operator ==(Color a, Color b) { return a.Packed == b.Packed; }
        public static bool operator !=(Color a, Color b) { return a.Packed != b.Packed; }
        public override bool Equals(object obj) { return obj is Color && ((Color)obj).Packed == Packed; }
        public override int GetHashCode() { return (int)Packed; }
    }

    public class GraphicsDevice
    {
        internal Drawing.Bitmap BackBuffer;
        internal Drawing.Graphics Target;

        internal GraphicsDevice(int width, int height)
        {
            Resize(width, height);
        }

        internal void Resize(int width, int height)
        {
            if (BackBuffer != null && BackBuffer.Width == width && BackBuffer.Height == height) return;
            if (Target != null) Target.Dispose();
            if (BackBuffer != null) BackBuffer.Dispose();
            BackBuffer = new Drawing.Bitmap(width, height, PixelFormat.Format32bppPArgb);
            Target = Drawing.Graphics.FromImage(BackBuffer);
            Target.InterpolationMode = InterpolationMode.NearestNeighbor;
            Target.PixelOffsetMode = PixelOffsetMode.Half;
        }

        public void Clear(Color color)
        {
            Target.Clear(Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
        }
    }

    public class Texture2D
    {
        internal readonly Drawing.Bitmap Bitmap;

        Texture2D(Drawing.Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public int Width { get { return Bitmap.Width; } }
        public int Height { get { return Bitmap.Height; } }

        /// <summary>Reads a picture file; the sources' backslashes are mapped to this machine's separator.</summary>
        public static Texture2D FromFile(GraphicsDevice graphicsDevice, string filename)
        {
            byte[] bytes = File.ReadAllBytes(filename.Replace('\\', Path.DirectorySeparatorChar));
            using (MemoryStream stream = new MemoryStream(bytes))
            using (Drawing.Image image = Drawing.Image.FromStream(stream))
            {
                Drawing.Bitmap bitmap = new Drawing.Bitmap(image.Width, image.Height, PixelFormat.Format32bppPArgb);
                using (Drawing.Graphics g = Drawing.Graphics.FromImage(bitmap))
                {
                    g.DrawImage(image, 0, 0, image.Width, image.Height);
                }
                return new Texture2D(bitmap);
            }
        }
    }

    public class SpriteFont
    {
        internal readonly Drawing.Font Font;

        /// <summary>Reads the font name and size from a .spritefont description.</summary>
        internal SpriteFont(string path)
        {
            XDocument description = XDocument.Load(path);
            string name = description.Descendants("FontName").First().Value;
            float size = float.Parse(description.Descendants("Size").First().Value, System.Globalization.CultureInfo.InvariantCulture);
            Font = new Drawing.Font(name, size, Drawing.GraphicsUnit.Pixel);
        }
    }

    public class SpriteBatch
    {
        class Sprite
        {
            public Texture2D Texture;
            public Rectangle Destination;
            public Rectangle? Source;
            public Color Tint;
            public float Rotation;
            public Vector2 Origin;
            public SpriteEffects Effects;
            public float Depth;
            public SpriteFont Font;
            public string Text;
            public float Scale;
        }

        readonly List<Sprite> sprites = new List<Sprite>();
        readonly Dictionary<ulong, ImageAttributes> tints = new Dictionary<ulong, ImageAttributes>();
        SpriteBlendMode blend;
        SpriteSortMode sort;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }

        public void Begin()
        {
            Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
        }

        public void Begin(SpriteBlendMode blendMode)
        {
            Begin(blendMode, SpriteSortMode.Deferred, SaveStateMode.None);
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            blend = blendMode;
            sort = sortMode;
            // Calling Begin again before End silently drops the queued sprites here; XNA throws
            // instead.
            sprites.Clear();
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, null, color, 0f, Vector2.Zero, SpriteEffects.None, 0f);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            Add(new Sprite { Texture = texture, Destination = destinationRectangle, Source = sourceRectangle, Tint = color,
                Rotation = rotation, Origin = origin, Effects = effects, Depth = layerDepth });
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            // The effects argument is ignored for text in this stub, whereas XNA flips the string.
            Add(new Sprite { Font = spriteFont, Text = text, Destination = new Rectangle((int)position.X, (int)position.Y, 0, 0),
                Tint = color, Rotation = rotation, Origin = origin, Scale = scale, Depth = layerDepth });
        }

        void Add(Sprite sprite)
        {
            if (sort == SpriteSortMode.Immediate) Render(sprite);
            else sprites.Add(sprite);
        }

        public void End()
        {
            IEnumerable<Sprite> ordered = sprites;
            // BackToFront draws the deepest layer (1) first; OrderBy is stable, so equal depths keep call order.
            if (sort == SpriteSortMode.BackToFront) ordered = sprites.OrderByDescending(s => s.Depth);
            foreach (Sprite sprite in ordered.ToList()) Render(sprite);
            sprites.Clear();
        }

        void Render(Sprite sprite)
        {
            Drawing.Graphics g = GraphicsDevice.Target;
            GraphicsState saved = g.Save();
            g.TranslateTransform(sprite.Destination.X, sprite.Destination.Y);
            g.RotateTransform((float)(sprite.Rotation * 180.0 / Math.PI));
            if (sprite.Text != null)
            {
                g.ScaleTransform(sprite.Scale, sprite.Scale);
                using (Drawing.SolidBrush brush = new Drawing.SolidBrush(Drawing.Color.FromArgb(sprite.Tint.A, sprite.Tint.R, sprite.Tint.G, sprite.Tint.B)))
                {
                    g.DrawString(sprite.Text, sprite.Font.Font, brush, -sprite.Origin.X, -sprite.Origin.Y);
                }
                g.Restore(saved);
                return;
            }
            Rectangle source = sprite.Source ?? new Rectangle(0, 0, sprite.Texture.Width, sprite.Texture.Height);
            if (source.Width > 0 && source.Height > 0 && sprite.Destination.Width != 0 && sprite.Destination.Height != 0)
            {
                g.ScaleTransform(sprite.Destination.Width / (float)source.Width, sprite.Destination.Height / (float)source.Height);
                g.TranslateTransform(-sprite.Origin.X, -sprite.Origin.Y);
                if (sprite.Effects == SpriteEffects.FlipHorizontally)
                {
                    g.TranslateTransform(source.Width, 0);
                    g.ScaleTransform(-1, 1);
                }
                g.DrawImage(sprite.Texture.Bitmap, new Drawing.Rectangle(0, 0, source.Width, source.Height),
                    source.X, source.Y, source.Width, source.Height, Drawing.GraphicsUnit.Pixel, Tint(sprite.Tint));
            }
            g.Restore(saved);
        }

        /// <summary>
        /// Multiplies the picture by the tint. Additive blending has no System.Drawing equivalent: it is
        /// approximated by fading the picture with the tint's brightness, so a black tint adds nothing.
        /// </summary>
        ImageAttributes Tint(Color tint)
        {
            ulong key = tint.Packed | (ulong)blend << 32;
            ImageAttributes attributes;
            if (!tints.TryGetValue(key, out attributes))
            {
                float alpha = tint.A / 255f;
                if (blend == SpriteBlendMode.Additive) alpha *= Math.Max(tint.R, Math.Max(tint.G, tint.B)) / 255f;
                ColorMatrix matrix = new ColorMatrix { Matrix00 = tint.R / 255f, Matrix11 = tint.G / 255f, Matrix22 = tint.B / 255f, Matrix33 = alpha };
                attributes = new ImageAttributes();
                attributes.SetColorMatrix(matrix);
                tints[key] = attributes;
            }
            return attributes;
        }
    }
}
