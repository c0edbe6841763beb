/*
 * IEffect variant whose Clone method returns another IPlayerEffect instance.
 */
namespace Spalva
{
    public interface IPlayerEffect : IEffect
    {
        IPlayerEffect Clone();
    }
}
