/*
 * Empty GameObject subclass; all of its behavior comes from GameObject.
 */
namespace Spalva
{
    class PlatformBlock : GameObject
    {

    }
}
