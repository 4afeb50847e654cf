/*
 * Shows the title menu with four entries and routes each choice to the password screen, a credits
 * screen, a new gameplay session or an exit prompt. The chosen player type and an optional level
 * code are kept as state and are set through SetPlayerType. This state decides which background is
 * drawn and which level a new game starts on. Update counts idle time, which HandleInput resets,
 * and opens a story screen once after 30 idle seconds. Cancelling or choosing EXIT only raises a
 * confirm flag, and while it is set HandleInput and Draw take a separate prompt path.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using FreezeEverything.Actors;
using FreezeEverything.Game;
using FreezeEverything.Screens;
#endregion

namespace FreezeEverything
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen() : base("")
        {
            MenuEntry playGameMenuEntry = new MenuEntry("START");
            MenuEntry passwordMenuEntry = new MenuEntry("PASSWORD");
            MenuEntry optionsMenuEntry = new MenuEntry("CREDITS");
            MenuEntry exitMenuEntry = new MenuEntry("EXIT");

            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            passwordMenuEntry.Selected += PasswordMenuEntry_Selected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            // EXIT goes through the same cancel path as the back button, so it only raises the
            // confirm prompt and does not quit at once.
            exitMenuEntry.Selected += OnCancel;

            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(passwordMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(exitMenuEntry);

        }


        #endregion

        #region Handle Input
        /// <summary>
        /// Null or empty means a new game keeps whatever starting level GameplayScreen sets itself.
        /// </summary>
        string inputPasswordLevel;
        /// <summary>
        /// While true, HandleInput bypasses the base menu input completely, so the entries cannot
        /// be moved or selected until the prompt is answered.
        /// </summary>
        bool confirmExitGame;
        /// <summary>
        /// Starts as Esko, which is drawn with the texture loaded in LoadContent, so no extra
        /// background is needed until the type changes.
        /// </summary>
        PlayerType currentPlayerType = PlayerType.Esko;

        /// <summary>
        /// Grows in Update every frame and returns to zero on menu navigation or selection in
        /// HandleInput.
        /// </summary>
        TimeSpan idleTime = TimeSpan.Zero;

        public override void HandleInput(InputState input)
        {
            if (confirmExitGame)
            {
                // Select quits the game, while cancel or a fresh B key press only dismisses the
                // prompt.
                if (input.IsMenuSelect(ControllingPlayer, out PlayerIndex player))
                {
                    ScreenManager.Game.Exit();
                }
                else if (input.IsMenuCancel(ControllingPlayer, out player) || input.IsNewKeyPress(Keys.B, ControllingPlayer, out player))
                {
                    confirmExitGame = false;
                }
            }
            else
            {
                // Passing null accepts input from any controller, so any player's navigation keeps
                // the story screen from appearing. The base input handling still runs afterwards.
                if (input.IsMenuUp(null) || input.IsMenuDown(null) || input.IsMenuSelect(null, out PlayerIndex player) || input.IsNewButtonPress(Buttons.A, null, out player) || input.IsNewButtonPress(Buttons.Start, null, out player))
                {
                    idleTime = TimeSpan.Zero;
                    System.Diagnostics.Debug.WriteLine("idle time reset");
                }
                base.HandleInput(input);
            }
            
        }

        /// <summary>
        /// Makes the idle story screen appear at most once for the lifetime of this menu instance.
        /// </summary>
        bool storyScreenShown = false;

        #endregion


        private void PasswordMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.AddScreen(new PasswordScreen(this), e.PlayerIndex);
        }

        public void SetPlayerType(PlayerType playerType, string newLevelCode = null)
        {
            if(playerType != currentPlayerType)
            {
                currentPlayerType = playerType;

                // The alternate backgrounds are loaded on the first change of player type and then
                // kept. Both are loaded together, whichever type was chosen.
                if (background3Texture == null)
                {
                    background3Texture = content.Load<Texture2D>("background3");
                    
                }
                if (background2Texture == null)
                {
                    background2Texture = content.Load<Texture2D>("background2");
                    
                }
            }
            // Assigned even when the player type is unchanged, so a call without a code clears any
            // earlier password level.
            inputPasswordLevel = newLevelCode;
        }

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        private void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GameplayScreen gameplayScreen = new GameplayScreen(currentPlayerType, e.PlayerIndex);

            // An empty code is handled the same way as null and leaves the level alone.
            if (!string.IsNullOrEmpty(inputPasswordLevel))
            {
                gameplayScreen.GameProgress.CurrentLevel = inputPasswordLevel;
            }
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               gameplayScreen);
        }


        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ScrollingScreen("CreditsImageFile", null), ControllingPlayer);
            // The menu removes itself while the credits are showing.
            ExitScreen();
        }

        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the sample.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Only sets the flag; HandleInput and Draw respond to it on later frames.
            confirmExitGame = true;
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        Texture2D backgroundTexture;
        Texture2D background2Texture;
        Texture2D background3Texture;
        Texture2D exitOverlay;
        ContentManager content;

        public override void LoadContent()
        {
            base.LoadContent();
            // The content manager is fetched once and reused if LoadContent runs again.
            if (content == null)
            {
                content = SpriteManager.ContentManager;
            }
            backgroundTexture = content.Load<Texture2D>("background");

            exitOverlay = content.Load<Texture2D>("Overlays/exit_freeze");
        }


        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            idleTime += gameTime.ElapsedGameTime;

            // The check uses a strict greater-than, so exactly 30 seconds is not enough. The timer
            // is reset after the screen is added.
            if(idleTime > TimeSpan.FromSeconds(30) && !storyScreenShown)
            {
                storyScreenShown = true;
                idleTime = TimeSpan.Zero;
                ScreenManager.AddScreen(new StoryScreen(), ControllingPlayer);
            }


            

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Draw gets called when the screen is drawn, and inherits support
        /// for the screen fade transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(640f, 575f);

            // Squaring eases the slide. For example, TransitionPosition 0.5 gives 0.25, so X is
            // 640 − 64 = 576 while transitioning on, and otherwise 640 + 128 = 768.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitioningOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle fullscreen = new Rectangle(0, 0, viewport.Width, viewport.Height);
            spriteBatch.Begin();
            Texture2D texture = backgroundTexture;
            // Ferni uses background3 and Glaci uses background2. Every other type falls back to
            // the default background.
            if (currentPlayerType == PlayerType.Ferni)
            {
                texture = background3Texture;
            }
            else if (currentPlayerType == PlayerType.Glaci)
            {
                texture = background2Texture;
            }
            spriteBatch.Draw(texture,
                fullscreen,
            Color.White);
            // Draw each menu entry in turn.
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                MenuEntry menuEntry = MenuEntries[i];

                // Only the highlighted entry is drawn, so when this screen is not active no entry
                // appears at all.
                bool isSelected = IsActive && (i == selectedEntry);
                if (isSelected)
                {
                    float halfWidth = menuEntry.GetWidth(this) / 2f;
                    // Shifts left by half the text width, so the entry is centred on position.X.
                    Vector2 entryPosition = new Vector2(position.X - halfWidth, position.Y);

                    menuEntry.Draw(this, entryPosition, isSelected, gameTime);
                }
            }
            spriteBatch.End();

            if (confirmExitGame)
            {
                // Dims the finished menu frame first, so the prompt overlay is drawn on top of it.
                ScreenManager.FadeBackBufferToBlack(0.25f);
                spriteBatch.Begin();
                var overlaySize = new Vector2(exitOverlay.Width, exitOverlay.Height) / 2;
                // Centres the overlay on (640, 360). For example, a 400×200 image is drawn at
                // (440, 260).
                spriteBatch.Draw(exitOverlay, new Vector2(640f - overlaySize.X, 360f - overlaySize.Y), Color.White);
                spriteBatch.End();

            }




        }

    }
}
