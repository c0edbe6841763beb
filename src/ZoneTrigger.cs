/*
 * Calls Invoke once each time the player's box enters the zone; leaving clears inside, so
 * re-entering fires again, and clones start outside.
 */
using Microsoft.Xna.Framework;

namespace Spalva
{
	// Acts like a trigger but in a zone.
	public class ZoneTrigger<E> : Trigger<E> where E : IEffect
	{
		Rectangle zone;
		bool inside;
		public ZoneTrigger(Room room, Rectangle zone) : base(room) 
		{
			this.zone = zone;
		}

		public override Trigger<P> Clone<P>(Room room)
		{
			return new ZoneTrigger<P>(room, zone);
		}


		public override void Test(Player p)
		{
			if(zone.Intersects(p.dimensions)) {
				if(!inside) {
					Invoke();
					inside = true;
				}
			} else {
				inside = false;
			}
		}
	}
}
