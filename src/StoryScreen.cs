/*
 * Plays a fixed slideshow of five story overlays. Each is shown for 15 seconds and fades out over
 * its last 2 seconds to reveal the next. Update accumulates elapsed time and exits once every
 * slide's span has passed, and Start, A or Space exits early. Draw recomputes every slide's alpha
 * from that elapsed time alone, so elapsedTime is the only state carried between frames.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything;
using FreezeEverything.Game;

namespace FreezeEverything
{
    class StoryScreen : GameScreen
    {
        const int SCREEN_TIME = 15;
        const float FADE_TIME = 2f;

		ContentManager content;
		List<Texture2D> backgroundTextures;
		List<string> screens;
        TimeSpan elapsedTime;

        public StoryScreen()
        {
            backgroundTextures = new List<Texture2D>();
            // The list order sets the display order, and index 0 is shown first.
            screens = new List<string> { "Overlays/Story0", "Overlays/Story1", "Overlays/Story2", "Overlays/Story3", "Overlays/Story4" };
            this.elapsedTime = TimeSpan.Zero;

			// Zero transition times make entering and leaving immediate.
			TransitionOnTime = TimeSpan.Zero;
			TransitionOffTime = TimeSpan.Zero;
        }

        public override void LoadContent()
        {
			if (content == null)
			{
				content = SpriteManager.ContentManager;
			}

            foreach(string s in screens)
            {
                System.Console.WriteLine("Loading content for " + s);
                var tex = content.Load<Texture2D>(s);
                backgroundTextures.Add(tex);
            }
        }

        public override void UnloadContent()
        {
            this.backgroundTextures.Clear();
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex unused;
            if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out unused) ||
                    input.IsNewButtonPress(Buttons.A, ControllingPlayer, out unused) ||
                    input.IsNewKeyPress(Keys.Space, ControllingPlayer, out unused))
            {
                this.ExitScreen();
            }
            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            elapsedTime += gameTime.ElapsedGameTime;
            // With five textures the limit is 75 seconds, which is when the last slide finishes
            // its fade.
            if (elapsedTime > TimeSpan.FromSeconds(SCREEN_TIME * backgroundTextures.Count))
            {
                elapsedTime = TimeSpan.Zero;
                System.Diagnostics.Debug.WriteLine("Story screen reached max timeout");
                this.ExitScreen();
            }
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewPort = ScreenManager.GraphicsDevice.Viewport;
			// A fixed 925×525 area at x = 110 is used, whatever the size of the viewport.
			Rectangle viewportRect = new Rectangle(110, 0, 925, 525);

            spriteBatch.Begin();

            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("Time: {0} == ", elapsedTime);
            // Slides are drawn from last to first, so slide 0 lands on top and each later slide
            // sits beneath, showing through as the one above it fades.
            for (int i = backgroundTextures.Count - 1; i >= 0; i--)
            {
                Texture2D bgTex = backgroundTextures[i];

                TimeSpan changeTime;
                // Slide i starts fading at i × 15 + 13 seconds. For slide 1 that is 28 s, so at 29
                // s alpha is 1 − 1/2 = 0.5, and at 30 s it reaches 0.
                changeTime = TimeSpan.FromSeconds(i * SCREEN_TIME + SCREEN_TIME - FADE_TIME);
                float alpha = 1f;

                if (elapsedTime.TotalSeconds - changeTime.TotalSeconds > 0)
                {
                    alpha = 1 - (float)(elapsedTime.TotalSeconds - changeTime.TotalSeconds) / FADE_TIME;
                }

                spriteBatch.Draw(bgTex, viewportRect, Color.White * alpha);

                builder.AppendFormat("{0}: {1} -- ", i, alpha);
            }
			Debug.WriteLine(builder.ToString());

            spriteBatch.End();
        }
    }
}
