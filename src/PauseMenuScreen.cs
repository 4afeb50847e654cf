using FreezeEverything.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace FreezeEverything
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    internal class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base("Paused")
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            IsPopup = true;

            // Create our menu entries.
            MenuEntry continueGameMenuEntry = new MenuEntry("Keep Freezing");
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Freezing");
            

            // Hook up menu event handlers.
            continueGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
            

            // Add entries to the menu.
            MenuEntries.Add(continueGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        // Override parent function to handle the B key in the pause menu screen as a cancel instead
        // of going back to the original menu.
        public override void HandleInput(InputState input)
        {
            // Passing null accepts B from any player, not only the controlling one.
            PlayerIndex playerIndex;

            // The B button or B key resumes the game.
            if (input.IsNewButtonPress(Buttons.B, null, out playerIndex) ||
                input.IsNewKeyPress(Keys.B, null, out playerIndex))
            {
                // Returns at once so the base menu does not also handle this press.
                OnCancel(playerIndex);
                return;
            }

            // Otherwise proceed with the default logic.
            base.HandleInput(input);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure you want to quit Freeze Everything?";

            var confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Passing false as the second argument and null as the player, then replacing all
            // screens with the background and the main menu.
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen("background"), new MainMenuScreen());
        }

        #endregion

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }
    }
}
