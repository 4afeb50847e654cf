/*
 * Loads one texture from the path passed in, using the shared SpriteManager content manager, and
 * stretches it over the whole viewport. Its opacity follows this screen's own transition position,
 * and Update never reports the screen as covered.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.Actors.Props;
using FreezeEverything.View;
using FreezeEverything.Game;

namespace FreezeEverything
{
    /// <summary>
    /// The background screen sits behind all the other menu screens.
    /// It draws a background image that remains fixed in place regardless
    /// of whatever transitions the screens on top of it may be doing.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        string backgroundPath;
        ContentManager content;
        Texture2D backgroundTexture;

        public BackgroundScreen(string backgroundPath)
        {
            this.backgroundPath = backgroundPath;

            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // Reuses the shared content manager, so the texture is cached and shared with other
            // users of that manager.
            if (content == null)
                content = SpriteManager.ContentManager;

            System.Console.WriteLine("Loading content for " + backgroundPath);
            backgroundTexture = content.Load<Texture2D>(backgroundPath);
        }

        public override void UnloadContent()
        {
            // Only logs; the texture stays loaded in the shared content manager.
            System.Console.WriteLine("Unloading content for " + backgroundPath);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen stops screens opened on top from making this
            // one transition off.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            System.Diagnostics.Debug.WriteLine(string.Format("screen {0}: opacity: {1}", this.Name, 1f - TransitionPosition));
            spriteBatch.Begin();
            // A transition position of 0 draws fully opaque and 0.5 draws at half opacity.
            spriteBatch.Draw(backgroundTexture, fullscreen, Color.White * (1f - TransitionPosition));
            
            spriteBatch.End();
        }
    }
}
