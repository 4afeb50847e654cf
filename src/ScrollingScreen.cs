/*
 * Scrolls a tall background image upward while credits music plays, then hands over to the main
 * menu. LoadContent starts the scroll offset below zero and starts the song. Update advances the
 * offset, and once the offset passes the texture height it calls gotoMainMenu and ExitScreen;
 * pressing Start, A or Space does the same. Draw samples a 16:9 slice of the texture at the
 * current offset and fades it with the transition.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FreezeEverything;
using FreezeEverything.Actors;
using FreezeEverything.Game;
using Microsoft.Xna.Framework.Media;


namespace FreezeEverything
{
    class ScrollingScreen : GameScreen
    {
        string backgroundPath;
        
        ContentManager content;
        Texture2D backgroundTexture;
        GameProgress gameProgress;
        Song creditsMusic;

        double yDelta = 0;

        public ScrollingScreen(string backgroundPath, GameProgress gameprogress)
        {
            this.backgroundPath = backgroundPath;
            this.gameProgress = gameprogress;

            TransitionOnTime = TimeSpan.FromSeconds(0.5f);
            // The long 5.5 s off-transition drives the slow fade in Draw.
            TransitionOffTime = TimeSpan.FromSeconds(5.5f);;
        }

        public override void LoadContent()
        {
            if (content == null)
            {
                // The shared content manager is reused, so UnloadContent releases nothing and only
                // logs.
                content = SpriteManager.ContentManager;
            }
            // For example, a 720-pixel-high screen gives -480, so at 20 pixels per second the
            // slice reaches the top of the texture after 24 seconds.
            yDelta = (-ScreenManager.ScreenHeight)/1.5;
            System.Console.WriteLine("Loading content for " + backgroundPath);
            backgroundTexture = content.Load<Texture2D>(backgroundPath);

            creditsMusic = content.Load<Song>("Sounds/CreditsMusic");
            MediaPlayer.Play(creditsMusic);
        }

        public override void UnloadContent()
        {
            System.Console.WriteLine("Unloading content for " + backgroundPath);
        }

        private void gotoMainMenu()
        {
            MainMenuScreen mms = new MainMenuScreen();
            ScreenManager.AddScreen(mms, null);
            MediaPlayer.Stop();
            creditsMusic = null;
            if (this.gameProgress == null)
            {
                mms.SetPlayerType(PlayerType.Esko);
            }
            else
            {
                // The new menu gets the player type that follows the active one, in the cycle
                // Esko, Glaci, Ferni and back to Esko. Missing progress starts at Esko.
                switch (gameProgress.ActivePlayerType)
                {
                    case PlayerType.Esko:
                        mms.SetPlayerType(PlayerType.Glaci);
                        break;
                    case PlayerType.Glaci:
                        mms.SetPlayerType(PlayerType.Ferni);
                        break;
                    case PlayerType.Ferni:
                    default:
                        mms.SetPlayerType(PlayerType.Esko);
                        break;
                }

            }
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex unused;
            if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out unused) ||
                    input.IsNewButtonPress(Buttons.A, ControllingPlayer, out unused) ||
                    input.IsNewKeyPress(Keys.Space, ControllingPlayer, out unused))
            {
                gotoMainMenu();
                this.ExitScreen();
            }
            base.HandleInput(input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Scrolls 20 texture pixels per second, whatever the frame rate, until the texture
            // has scrolled past.
            yDelta += gameTime.ElapsedGameTime.TotalSeconds * 20;
            // The IsExiting check keeps the menu from being added again once the screen is already
            // exiting.
            if (!IsExiting && yDelta > backgroundTexture.Height)
            {
                gotoMainMenu();
                this.ExitScreen();
            }
            // False is passed whatever the caller reports, so being covered is never forwarded to
            // the base update.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            Viewport viewPort = ScreenManager.GraphicsDevice.Viewport;
            Rectangle viewportRect = new Rectangle(0, 0, viewPort.Width, viewPort.Height);
            // The slice height is width × 9 / 16 in integer pixels; for example, a texture 1280
            // wide gives 720. The slice is then stretched over the whole viewport.
            Rectangle textureRect = new Rectangle(0, (int)yDelta, backgroundTexture.Width, (backgroundTexture.Width * 9) / 16);

            // Alpha is 1 - TransitionPosition, so the image fades as the transition advances.
            spriteBatch.Draw(backgroundTexture, viewportRect, textureRect, Color.White * (1F - TransitionPosition));
            spriteBatch.End();
        }
    }
}
