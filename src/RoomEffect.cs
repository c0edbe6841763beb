/*
 * Room effects over a cloneable parameter: Clone copies the parameter and reuses delegate and
 * one-time flag; BlockDeletion deletes the room's blocks at a location.
 */
namespace Spalva
{
    public class RoomEffect<T> : Effect<T>, IRoomEffect where T:ICloneableParam<T>
    {
        public RoomEffect(T param, Effect<T>.EffectDel<T> del, bool onetime) : base(param, del, onetime) { }

        public IRoomEffect Clone()
        {
            return new RoomEffect<T>(this.param.Clone(), this.del, this.OneTime);
        }


        public static void BlockDeletion(Params.Loc loc)
        {
            loc.room.DeleteBlocks(loc.pos);
        }
    }
}
