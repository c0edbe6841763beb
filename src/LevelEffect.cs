/*
 * Effects that are always one-time, plus two static methods that fit EffectDel: one advances the
 * engine to the next level, and the other deletes blocks at a room position.
 */
namespace Spalva
{
    public interface ILevelEffect : IEffect
    { }

    public class LevelEffect<T> : Effect<T>, ILevelEffect where T : ICloneableParam<T>
    {
        public LevelEffect(T param, EffectDel<T> del)
            : base(param, del, true)
        { }
        
        public static void NextLevel(Params.Engine game)
        {
            game.game.NextLevel();
        }

        public static void BlockDeletion(Params.Loc loc)
        {
            loc.room.DeleteBlocks(loc.pos);
        }
    }
}
