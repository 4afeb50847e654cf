/*
 * Shows a score value as text that rises, sways sideways and is red when negative. The text fades
 * from 2 to 3 seconds after it first appears, then the sprite deactivates its own model. Timing is
 * counted inside Draw, so the text only advances while it is being drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FreezeEverything.Game;

namespace FreezeEverything.View.Level
{
    class FloatyPoints : ModelSprite
    {
        private TimeSpan elapsedTime = TimeSpan.Zero;
        private int pointsValue;

        public FloatyPoints(ContentManager contentManager, SpriteBatch spriteBatch, int pointsValue)
            : base(contentManager, spriteBatch)
        {
            this.pointsValue = pointsValue;
            Depth = 0.1f;
        }

        public override void Draw(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;
            base.Draw(gameTime);

            Vector2 screenPos = ScreenPosition;
            // Sways 25 pixels either way with a period of 360·2π ≈ 2262 ms.
            float screenXOffset = (float)Math.Sin(elapsedTime.TotalMilliseconds / 360) * 25;
            // Starts 50 pixels above the model and rises 20 pixels per second: at 1000 ms the y
            // offset is -70.
            screenPos += new Vector2(screenXOffset, (float)(-elapsedTime.TotalMilliseconds / 50 - 50));
            Color c = (pointsValue < 0) ? Color.Red : Color.White;

            // The blend amount is 1 - (seconds - 2), going from 1 at 2 s to 0 at 3 s; at 2.5 s it
            // is 0.5.
            double opacityBegin = elapsedTime.TotalSeconds - 2;
            if (opacityBegin > 0)
            {
                c = SpriteUtils.BlendColors(c, Color.Transparent, 1f - (float)opacityBegin);
            }

            // Nothing is drawn until GameplayScreen has loaded its points font, though the timer
            // keeps running.
            if (GameplayScreen.PointsFont != null)
            {
                spriteBatch.DrawString(GameplayScreen.PointsFont, this.pointsValue.ToString(), screenPos, 
                    c, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
            }


            // Past 3 seconds the model is deactivated; the cast requires Model to be a
            // FixedPointModel.
            if (elapsedTime.TotalSeconds > 3)
            {
                ((FreezeEverything.Model.FixedPointModel)this.Model).IsActiveInGame = false;
            }
        }
    }
}
