/*
 * A modal text popup: select fires Accepted and cancel fires Cancelled with the player who
 * pressed, and either one then calls ExitScreen so the box fades out over 0.2 s. As a popup it
 * leaves the screens below visible, and Draw darkens them before centring the message.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FreezeEverything
{
    /// <summary>
    /// A popup that shows a message over the screens below it: select raises Accepted, cancel
    /// raises Cancelled, and either closes it.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        string message;

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        public MessageBoxScreen(string message)
        {
            this.message = message;
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            // ControllingPlayer limits who may answer; when it is null any player can, and the one
            // who pressed goes to the handler.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            // TransitionPosition is 0 when fully on, giving alpha 1 and a two-thirds fade;
            // halfway, alpha 0.5 gives a one-third fade.
            float alpha = 1f - TransitionPosition;

            ScreenManager.FadeBackBufferToBlack(alpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // Half the gap between viewport and text size on each axis centres the message.
            Vector2 textPosition = (new Vector2(viewport.Width, viewport.Height) - font.MeasureString(message)) / 2;

            spriteBatch.Begin();
            spriteBatch.DrawString(font, message, textPosition, Color.White * alpha);
            spriteBatch.End();
        }
    }
}
