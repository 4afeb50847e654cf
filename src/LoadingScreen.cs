using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.View;

namespace FreezeEverything
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself. Normally one screen will transition off at the same time as
    /// the next screen is transitioning on, but for larger transitions that can
    /// take a longer time to load their data, we want the menu system to be entirely
    /// gone before we start loading the game. This is done as follows:
    /// 
    /// - Tell all the existing screens to transition off.
    /// - Activate a loading screen, which will transition on at the same time.
    /// - The loading screen watches the state of the previous screens.
    /// - When it sees they have finished transitioning off, it activates the real
    ///   next screen, which may take a long time to load its data. The loading
    ///   screen will be the only thing displayed while this load is taking place.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        /// <summary>
        /// Which message appears depends on the active player type, chosen in Draw.
        /// </summary>
        const string message = "LOADING: Freeze Everything";
        const string mfeMessage = "LOADING: More Freeze Everything";
        const string seMessage = "LOADING: Shoot Everything";

        bool loadingIsSlow;
        bool otherScreensAreGone;
        /// <summary>
        /// Static, so it holds the controller of the most recent Load call for every instance.
        /// </summary>
        public static PlayerIndex? CurrentController = null;

        GameScreen[] screensToLoad;

        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            // Only the on-transition is timed. The off-transition is left at its default because
            // the screen removes itself directly.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow, PlayerIndex? controllingPlayer, 
            params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();
            // Recorded before the loading screen is added, so it is already current when the new
            // screen starts.
            CurrentController = controllingPlayer;

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow, screensToLoad);

            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }


        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                // Removed before the target screens are added, so those screens load with this one
                // already gone.
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    // Null entries are skipped, so callers may pass null to load nothing.
                    if (screen != null)
                    {
                        // Uses the loading screen's own controlling player, which is the one given
                        // to Load.
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell
                // the  game timing mechanism that we have just finished a very
                // long frame, and that it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the screens
            // to be gone: in order for the transition to look good we must have actually
            // drawn a frame without them before we perform the load.
            if ((ScreenState == FreezeEverything.ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                // Set here but acted on in the next Update, which guarantees one frame has been
                // drawn without the old screens.
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

				string messageToDraw;
				// GameplayScreen.CurrentGameProgress is dereferenced here, so it must be set
				// whenever loadingIsSlow is true.
				switch(GameplayScreen.CurrentGameProgress.ActivePlayerType)
				{
					case FreezeEverything.Actors.PlayerType.Ferni:
						messageToDraw = seMessage;
						break;
					case FreezeEverything.Actors.PlayerType.Glaci:
						messageToDraw = mfeMessage;
						break;
					default:
						messageToDraw = message;
						break;
				}

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(messageToDraw);
                // Centred. For a 1280x720 viewport and text measuring 400x40, the text is drawn at
                // (440, 340).
                Vector2 textPosition = (viewportSize - textSize) / 2;

				// TransitionPosition runs from 1 to 0 while transitioning on, so the text fades in
				// over 0.5 seconds.
				Color color = Color.White * (1.0f - TransitionPosition);

                spriteBatch.Begin();
                spriteBatch.DrawString(font, messageToDraw, textPosition, color);
                spriteBatch.End();
            }
        }
    }
}
