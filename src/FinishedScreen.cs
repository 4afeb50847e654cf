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
        /// Time left before the screen moves on by itself, even if OK is never pressed. It counts
        /// down in Update, so the next screen is added on the game thread.
        /// </summary>
        TimeSpan advanceTime = TimeSpan.FromSeconds(5.0);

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

            // The texture belongs to the shared content manager, which keeps it for the next
            // ending, so it is only let go here.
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

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            advanceTime -= gameTime.ElapsedGameTime;
            if (advanceTime <= TimeSpan.Zero)
                advanceToNext(null);
        }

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
