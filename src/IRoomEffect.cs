/*
 * IEffect variant whose Clone method returns another IRoomEffect instance.
 */
namespace Spalva
{
    public interface IRoomEffect : IEffect
    {
        IRoomEffect Clone();
    }
}
