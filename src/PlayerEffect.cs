/*
 * Static effect targets for triggers that act on the player, each reading its arguments from a
 * params object. Clone copies the params through their own Clone and reuses the same delegate.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spalva
{
	public class PlayerEffect<T> : Effect<T>, IPlayerEffect where T : ICloneableParam<T> 
	{

		public PlayerEffect(T param, EffectDel<T> del, bool onetime) : base(param, del, onetime) { }
		public IPlayerEffect Clone()
		{
			return new PlayerEffect<T>(param.Clone(), del, OneTime);
		}

		public static void MovePlayer(Params.Dest dest)
		{
			dest.player.Room.MovePlayer(dest.pos);
		}

		public static void Prism(Params.Player player)
		{
            player.player.PrismEffect();
		}

		public static void ChangeColor(Params.ColorChange c)
		{
			c.player.color = c.color;
		}

		public static void Kill(Params.Player player) {
			// Only sets the level's flag, so the reset happens on the level's next Update.
			player.player.Room.level.Kill();
		}

		public static void ChangeAttr(Params.Attr attr)
		{
			switch (attr.attr)
			{
				case Player.Attribute.DRAG:
					attr.player.Drag = attr.value;
					break;
				case Player.Attribute.JUMP_SPEED:
					attr.player.JumpSpeed = attr.value;
					break;
				case Player.Attribute.MAX_SPEED:
					// Speeds are truncated to int, so 3.7 becomes 3; attributes with no case are
					// ignored.
					attr.player.MaxSpeed = (int)attr.value;
					break;
				case Player.Attribute.MOVEMENT_SPEED:
					attr.player.MovementSpeed = (int)attr.value;
					break;
			}
		}
	}
}
