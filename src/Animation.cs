/*
 * Plays frames from a sprite sheet laid out in rows of c cells, and draws one layer at a time
 * through that layer's own delegate, using the current cell as the source rectangle. Tick advances
 * a counter, then column i, then row j, and loops back to the reset frame once the index c*j+i
 * reaches n. DrawNext calls Tick itself when autotick is set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spalva
{
	public class Animation
	{
		private Layer[] layers;
		private int i;
		private int j;
		private int height;
		private int width;
		private int n;
		private int c;
		private int count;
		private int s;
		private int reset;
		private int restart;

		private bool autotick;

		public void Restart() {
			i = restart % c;
			j = restart / c;
		}

		public void Loop() {
			i = reset % c;
			j = reset / c;
		}

		/// <summary>
		/// Splits a flat frame index into column and row, so c=4 and 6 give column 2, row 1; count
		/// is left unchanged.
		/// </summary>
		public void RestartFrom(int i) {
			this.i = i % c;
			j = i / c;
		}

		public Texture2D[] Textures() {
			Texture2D[] toRet = new Texture2D[layers.Length];
			for (int i = 0; i < layers.Length; i++)
			{
				toRet[i] = layers[i].tex;
			}
			return toRet;
		}

		/// <summary>
		/// Past the last frame, Tick goes straight to frame reset, so playback continues from it.
		/// </summary>
		public void RepeatFrom(int reset)
		{
			this.reset = reset;
		}

		public struct Layer
		{
			public GameObject.DrawDel del;
			public Texture2D tex;

			public Layer(GameObject.DrawDel del, Texture2D tex)
			{
				this.del = del;
				this.tex = tex;	
			}
		}

		public Animation(Animation.Layer[] layers, int height, int width, int n, int c, int s, bool autotick)
		{
			this.autotick = autotick;
			this.height = height;
			this.width = width;
			this.layers = layers;
			this.n = n;
			this.c = c;
			this.s = s;
			this.count = 0;
			this.reset = 0;
			this.restart = 0;
		}

		/// <summary>
		/// A manual Tick adds layers.Length, so one frame takes s passes either way: with 3 layers
		/// and s=4, the frame advances after 12 autoticked DrawNext calls or after 4 Tick calls.
		/// </summary>
		public void Tick() {
			if (autotick) {
				this.count++;
			} else {
				this.count += layers.Length;
			}
			if (this.count >= this.s * layers.Length)
			{
				this.count = 0;
				this.i++;
			}
			if (this.i >= this.c)
			{
				this.i = 0;
				this.j++;
			}
			if (this.c * j + i >= this.n)
			{
				this.Loop();
			}
		}

		public void DrawNext(int i, SpriteBatch spritebatch) 
		{
			if (i >= layers.Length) {
				return;
			}
			Layer l = layers[i];
			l.del(spritebatch, new Rectangle(this.i * width, this.j * height, width, height), l.tex);
			if (autotick)
				this.Tick();
		}
	}
}
