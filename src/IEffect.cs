/*
 * Contract for an invokable effect with a settable OneTime flag.
 */
namespace Spalva
{
    public interface IEffect
    {
        void Invoke();
        bool OneTime { get; set; }
    }
}
