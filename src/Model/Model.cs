/*
 * Declares three contracts for game-model objects. IModelable exposes an object's position,
 * bounds, rotation, center and size, and takes per-frame input and update calls. IAudible keeps a
 * list of the current frame's sounds and takes sounds to queue or to persist. IPointsProvider
 * holds a settable delegate that the object calls to report points.
 */
using FarseerPhysics.Dynamics;
using FreezeEverything.Model;
using FreezeEverything.View;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using ProjectMercury.Emitters;
using ProjectMercury.Renderers;
using System.Collections.Generic;
namespace FreezeEverything.Model
{
    internal interface IModelable
    {
        Vector2 Position { get; }
        bool IsActiveInGame { get; }
        FreezeEverything.Game.Rect Bounds { get; }
        float Rotation { get; }
        Vector2 Center { get; }
        Size Size { get; }

        void HandleInput(InputState input);
        void Update(GameTime gameTime);
    }
}
namespace FreezeEverything.Model
{
    internal interface IAudible
    {
        List<SoundEffect> FrameSounds { get; }
        void QueueSound(SoundEffect sound);
        void PersistSound(SoundEffect sound);
    }
}
namespace FreezeEverything.Model
{
    /// <summary>
    /// Receives the world position where points were earned and how many were earned.
    /// </summary>
    internal delegate void GivePointsDelegate(Vector2 position, int pointValue);

    internal interface IPointsProvider
    {
        GivePointsDelegate GivePoints { set; get; }
    }
}
