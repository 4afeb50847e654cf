#region File Description
//-----------------------------------------------------------------------------
// FinishedScreen.cs
//
// This screen will be displayed when the player beats the game.
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.Game;
using FreezeEverything.Actors;
using System.Threading;
#endregion

namespace FreezeEverything
{
    /// <summary>
    /// This screen will be displayed when the player beats the game.
    /// </summary>
    class FinishedScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// Holds the active player type, which picks both the ending image and what follows this
        /// screen.
        /// </summary>
        GameProgress gameProgress;

        // The background screen will be displayed behind all the menus.
        Texture2D backgroundScreen;

        /// <summary>
        /// One-shot timer that moves on automatically five seconds after the screen is built, even
        /// if OK is never pressed.
        /// </summary>
        System.Threading.Timer advanceTimer;

        /// <summary>
        /// Set on the first advance so the timer callback and the OK handler cannot both push a
        /// following screen.
        /// </summary>
        bool isAdvancing = false;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public FinishedScreen(GameProgress gameProgress)
              : base(string.Empty)
        {
            this.gameProgress = gameProgress;

            TransitionOffTime = TimeSpan.FromSeconds(3.0);
            // A period of -1 ms disables repeating, so the callback fires once; it runs on a
            // thread-pool thread, not the game thread.
            advanceTimer = new System.Threading.Timer(advanceToNext, null, TimeSpan.FromSeconds(5.0), TimeSpan.FromMilliseconds(-1));

            this.IsPopup = false;

            var okMenuEntry = new MenuEntry("OK");
            okMenuEntry.Selected += HandleOkSelected;
            MenuEntries.Add(okMenuEntry);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Ferni loads "Ending3", Glaci loads "Ending2", and any other player type loads
            // "Ending".
            string playerString = gameProgress.ActivePlayerType == PlayerType.Ferni ? "3" :
                gameProgress.ActivePlayerType == PlayerType.Glaci ? "2" :
                string.Empty;
            string filename = "Ending" + playerString;

            backgroundScreen = ScreenManager.ContentManager.Load<Texture2D>(filename);
        }

        public override void UnloadContent()
        {
            base.UnloadContent();

            // The texture came from the shared content manager, so disposing it here also affects
            // any other holder of that asset.
            backgroundScreen.Dispose();

            backgroundScreen = null;
        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the user selects an item.
        /// </summary>
        void HandleOkSelected(object sender, PlayerIndexEventArgs e)
        {
            // Advances before cancelling so the next screen is queued; the isAdvancing guard stops
            // a later timer tick from adding another.
            advanceToNext(null);
            OnCancel(sender, e);
        }

        void advanceToNext(object nullState)
        {
            if (isAdvancing)
                return;

            isAdvancing = true;

            // Disables the timer so it cannot fire after a manual advance.
            advanceTimer.Change(TimeSpan.FromMilliseconds(-1), TimeSpan.FromMilliseconds(-1));

            // Only Esko's ending leads to the credits; the other player types return straight to
            // the main menu.
            if (gameProgress.ActivePlayerType == PlayerType.Esko)
            {
                // now we play the credits
                ScrollingScreen creditsScrollScreen = new ScrollingScreen("CreditsImageFile", gameProgress);
                this.ScreenManager.AddScreen(creditsScrollScreen, ControllingPlayer);
            }
            else
            {
                gotoMainMenu();
            }
        }

        void gotoMainMenu()
        {
            MainMenuScreen mm = new MainMenuScreen();
            this.ScreenManager.AddScreen(mm, null);

            // Preselects the next character in turn: Esko to Glaci, Glaci to Ferni, and Ferni or
            // any other type back to Esko.
            switch (gameProgress.ActivePlayerType)
            {
                case PlayerType.Esko:
                    mm.SetPlayerType(PlayerType.Glaci, null);
                    break;

                case PlayerType.Glaci:
                    mm.SetPlayerType(PlayerType.Ferni, null);
                    break;

                case PlayerType.Ferni:
                default:
                    mm.SetPlayerType(PlayerType.Esko, null);
                    break;
            }
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {

            base.Draw(gameTime);

            // Null once content is unloaded, so drawing is skipped rather than using a disposed
            // texture.
            if (backgroundScreen != null)
            {
                ScreenManager.SpriteBatch.Begin();
                ScreenManager.SpriteBatch.Draw(backgroundScreen, Vector2.Zero, Color.White);
                ScreenManager.SpriteBatch.End();
            }
        }
        #endregion
    }
}
