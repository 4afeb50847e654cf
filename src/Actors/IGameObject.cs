/*
 * Declares read-only position, rotation, center, size and bounds for a game object.
 */
using Microsoft.Xna.Framework;

namespace FreezeEverything.Actors
{
    internal interface IGameObject
    {
        Vector2 Position { get; }
        float Rotation { get; }
        Vector2 Center { get; }
        Vector2 Size { get; }
        Rectangle Bounds { get; }
    }
}
