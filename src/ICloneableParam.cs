/*
 * Generic interface for objects that return a copy typed as T.
 */
namespace Spalva
{
    public interface ICloneableParam<T>
    {
        T Clone();
    }
}
