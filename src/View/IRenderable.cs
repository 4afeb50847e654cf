/*
 * Declares what a drawable object exposes: whether it is loaded, a depth, and a screen position.
 * It also declares Load, Unload, and a Draw method that takes the frame's GameTime.
 */
using FarseerPhysics.DebugViews;
using FreezeEverything.Actors;
using FreezeEverything.Actors.Enemies;
using FreezeEverything.Actors.Props;
using FreezeEverything.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace FreezeEverything.View
{
    internal interface IRenderable
    {
        bool IsLoaded { get; }
        float Depth { get; }
        Vector2 ScreenPosition { get; }

        void Load();
        void Unload();
        void Draw(GameTime gameTime);
    }
}
