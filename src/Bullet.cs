/*
 * Moves a turret's bullet on each update and removes it through its turret when it leaves the room
 * or hits something, and it may recolor the player on contact. Construction sets nothing, so
 * Initialize must run before Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spalva
{
	public class Bullet : GameObject
	{
		Turret source;
		/// <summary>
		/// The float position is kept apart from the integer dimensions so that fractional velocity
		/// accumulates; at 0.4 per update the box moves one pixel on the third update.
		/// </summary>
		Vector2 position;
		public Bullet() : base() {}

		public void Initialize(Room room, Color color, int size, Vector2 position, Turret source, Vector2 velocity, Texture2D[] tex)
		{
			Initialize(room, size, position);
			layer = 0.05f;
			this.position.X = position.X;
			this.position.Y = position.Y;
			this.velocity = velocity;
			this.color = color;
			this.anim = CreateAnim(tex);
			this.source = source;
			active=true;
		}

		public override void Update(GameTime time, KeyboardState ks)
		{
			base.Update(time, ks);
			position.X+=velocity.X;
			position.Y+=velocity.Y;
			dimensions.X = (int)position.X;
			dimensions.Y = (int)position.Y;
			if(!dimensions.Intersects(Room.Bounds)) {
				source.removeBullet(this);
				return;
			}
			collide();
		}

		public void collide() {
			bool hit = false;
			foreach (GameObject o in Room.Grid.GetNeighbors(this)) {
				if(o.dimensions.Intersects(dimensions) && !o.Equals(source)) {
					// The player takes the bullet's color only while the player's color differs
					// from the turret's.
					if(o.Equals(Room.player) && Room.player.color != source.color) {
						Room.player.color = color;
					}
					if(o != source) {
						hit = true;
					}
				}
			}
			if(hit) {
				source.removeBullet(this);
			}
		}

		protected override void DrawLayer1(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
		{
			Color drawColor = color;
			// A bullet whose color matches the background is drawn with the shadow alpha instead
			// of its own.
			if(Room.backgroundColor.Equals(color)) {
				drawColor.A = (byte)shadowAlphaChannel;
			}
			spriteBatch.Draw(tex, DrawingLoc(), null, drawColor, 0, new Vector2(0, 0), SpriteEffects.None, 0);
		}

		protected override void DrawLayer3(SpriteBatch spriteBatch, Rectangle source, Texture2D tex)
		{
			Color drawColor = color;
			float layerdepth = this.GetLayer();
			if(Room.backgroundColor.Equals(color)) {
				drawColor.A = (byte)shadowAlphaChannel;
			}
			spriteBatch.Draw(tex, DrawingLoc(), null, drawColor, 0, new Vector2(0, 0), SpriteEffects.None, layerdepth);
		}
	}
}
