/*
 * Runs one play session. It owns the current Level, the player's GameProgress and the HUD, and
 * moves between playing, paused, confirm-exit, game-over and level-transition states held in
 * boolean flags. LoadContent loads fonts and overlays, then the first level. Update advances the
 * level only while the player is alive, time remains and nothing is paused, and fades out and
 * loads the next level after an exit. HandleInput decides which state reacts to buttons, and Draw
 * renders the level, the HUD and any status overlay sliding in over a dimmed screen.
 */
using FreezeEverything.Actors;
using FreezeEverything.Game;
using FreezeEverything.Model;
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using FarseerPhysics;

namespace FreezeEverything
{
    class GameplayScreen : GameScreen
    {
        #region Fields
        ContentManager content;
        SpriteFont gameFont;
        SpriteFont hudFont;

        Texture2D winOverlay;
        Texture2D loseOverlay;
        Texture2D diedOverlay;
        Texture2D gameoverOverlay;
        Texture2D confirmOverlay;
        Texture2D pauseOverlay;
        Texture2D playerFace;

        Texture2D gemIcon;
        /// <summary>
        /// Starts as Unspecified, so the first real assignment through GamePlayerType differs and
        /// loads a face texture.
        /// </summary>
        private PlayerType gamePlayerType = PlayerType.Unspecified;

        /// <summary>
        /// Game progression holder!
        /// </summary>
        public GameProgress GameProgress;
        Level level;

        /// <summary>
        /// Holds the proceed input from the previous HandleInput call. proceedButtonPressed reads
        /// held state, so comparing against this value turns it into a once-per-press edge.
        /// </summary>
        bool wasContinuePressed;
        
        const Buttons ContinueButton = Buttons.A;

        /// <summary>
        /// Dialog animation state: transitionTime starts at 1 and grows, and transitionProgress is
        /// its base-10 log capped at 1, which gives a fast-then-slow ease from 0 to 1.
        /// </summary>
        float transitionProgress = 0;
        float transitionTime = 1f;
        bool isDialogVisible = false;

        static readonly TimeSpan WarningTime = TimeSpan.FromSeconds(10);

        bool isGamePaused = false;
        bool isConfirmExit = false;
        bool isGameOverContinueScreen = false;

        /// <summary>
        /// Time since a non-boss exit was reached. It drives fadeAlpha from 1 down to 0 over 2
        /// seconds before the next level loads.
        /// </summary>
        TimeSpan levelClearedTime = TimeSpan.Zero;
        float fadeAlpha = 1f;

        private PlayerIndex activePlayerIndex;
        #endregion

        const int StartingLives = 3;
        /// <summary>
        /// Constructs a new gameplay screen.
        /// </summary>
        public GameplayScreen(PlayerType playerType, PlayerIndex playerIndex)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);


            activePlayerIndex = playerIndex;
            // CurrentGameProgress points at the same object, so code holding no reference to this
            // screen can still reach the session's progress.
            GameProgress = new GameProgress(StartingLives, playerType);
            CurrentGameProgress = GameProgress;
            // Both the starting level and the continue point are chosen from the player type, so a
            // continue after game over restarts at the same code the session began with.
            GameProgress.CurrentLevel = playerType == PlayerType.Ferni ? "155":playerType == PlayerType.Glaci ? "78":"1";
            GameProgress.OnContinueLevel = playerType == PlayerType.Ferni ? "155" : playerType == PlayerType.Glaci ? "78" : "1";
            // Player-two status is static, so it is reset here for every new session.
            IsPlayerTwoActive = false;
            PlayerTwoControllerIndex = null;
            SoundEffect.MasterVolume = 1f;
            //Disable diagnostics for better performance
            FarseerPhysics.Settings.EnableDiagnostics = false;
            //Set position and velocity iterations for the best simulation quality.
            //Careful modyfing this in the middle of a game. Differences can cause divergence and exceptions.
            Settings.PositionIterations = 2;
            Settings.VelocityIterations = 6;

        }


        /// <summary>
        /// These are static, so they outlive a single screen instance and can be read without a
        /// reference to it.
        /// </summary>
        public static bool IsPlayerTwoActive { get; private set; }
        public static PlayerIndex? PlayerTwoControllerIndex { get; private set; }
        public static GameProgress CurrentGameProgress { get; set; }
        public static SpriteFont PointsFont { get; private set; }
        #region other shit
        public PlayerType GamePlayerType
        {
            get { return gamePlayerType; }
            set
            {
                // Reloads the lives icon only when the type actually changes: Ferni uses the
                // Player3 folder, Glaci uses Player2 and any other type uses Player. content must
                // already be set, which LoadContent does before the first level load.
                if (gamePlayerType != value)
                {
                    gamePlayerType = value;
                    var playerNamePath = value == PlayerType.Ferni ? "Player3" : (value == PlayerType.Glaci) ? "Player2" : "Player";
                    playerFace = content.Load<Texture2D>("Sprites/" + playerNamePath + "/LivesHead");
                }
            }
        }

        #endregion

        public override void LoadContent()
        {
            if (content == null)
            {
                // Reuses the SpriteManager's content manager rather than creating one per screen.
                content = SpriteManager.ContentManager;
            }

            gameFont = content.Load<SpriteFont>("gamefont");
            var spriteBatch = ScreenManager.SpriteBatch;

            hudFont = content.Load<SpriteFont>("Fonts/Hud");
            // Published statically so other code can draw point values with the HUD font.
            PointsFont = hudFont;
            winOverlay = content.Load<Texture2D>("Overlays/you_win");
            loseOverlay = content.Load<Texture2D>("Overlays/you_lose");
            diedOverlay = content.Load<Texture2D>("Overlays/you_died");
            gameoverOverlay = content.Load<Texture2D>("Overlays/gameover");
            confirmOverlay = content.Load<Texture2D>("Overlays/are_u_sure");
            pauseOverlay = content.Load<Texture2D>("Overlays/paused");

            gemIcon = content.Load<Texture2D>("Sprites/Gem");


            LoadNextLevel();
            // Resets XNA's elapsed-time tracking, so the time spent loading is not treated
            // afterwards as one long frame.
            ScreenManager.Game.ResetElapsedTime();
        }


        private void LoadNextLevel()
        {
            // Resets the exit fade so the new level starts fully visible.
            levelClearedTime = TimeSpan.Zero;
            fadeAlpha = 1f;
            // Level files are looked up by the current code; for example, code 1 gives
            // Content/Levels/1.level.
            string levelPath = string.Format("Content/Levels/{0}.level", GameProgress.CurrentLevel);

            if (level != null)
            {
                // The old level is disposed before the finish check, so even the W1, W2 or W3 path
                // releases it before this screen is replaced by FinishedScreen.
                level.Dispose();
            }

            if (this.GameProgress.CurrentLevel == "W1" || this.GameProgress.CurrentLevel == "W2" || this.GameProgress.CurrentLevel == "W3")
            {
                this.ScreenManager.AddScreen(new FinishedScreen(this.GameProgress), this.ControllingPlayer);

                this.ScreenManager.RemoveScreen(this);

                return;
            }

            level = new Level(GameProgress, content, ScreenManager.SpriteBatch, levelPath, activePlayerIndex);

            // Copies the progress's active type so the lives icon matches it; the setter skips the
            // texture load when the type is unchanged.
            GamePlayerType = GameProgress.ActivePlayerType;

        }


        public override void UnloadContent()
        {
            if (level != null)
            {
                // Only a level that exists is unloaded, and temporary sounds are released either
                // way.
                level.Unload();
            }

            SpriteManager.UnloadTempSounds();
        }

        #region handle input
        /// <summary>
        /// Calls LoadNextLevel without changing CurrentLevel, so the same level file is read again.
        /// </summary>
        private void ReloadCurrentLevel()
        {
            LoadNextLevel();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Running out of lives forces the paused game-over state. This is re-evaluated on
            // every Update, so a continue, which installs a fresh GameProgress with StartingLives,
            // clears it.
            if (GameProgress.PlayerLives < 1)
            {
                isGamePaused = true;
                isGameOverContinueScreen = true;
                level.StopMusic();
            }
            else
            {
                isGameOverContinueScreen = false;
            }

            // Music is stopped, not paused, when time runs out or the player dies; the pause path
            // uses PauseMusic instead.
            if (level.TimeRemaining <= TimeSpan.Zero)
            {
                level.StopMusic();
            }

            if (!level.IsPlayerAlive)
            {
                level.StopMusic();
            }

            // The level, the gamepad manager and the sprites advance together under one condition,
            // so pausing, death, timeout or losing focus freezes all three.
            if (IsActive &&
                level.IsPlayerAlive &&
                level.TimeRemaining > TimeSpan.Zero &&
                !isGamePaused)
            {
                level.Update(gameTime);
                GamepadManager.Update(gameTime.ElapsedGameTime);
                SpriteManager.UpdateEverything(gameTime);
            }

            // Boss levels are left out of the automatic fade. For example, 1 s after reaching the
            // exit fadeAlpha is 1 − 1/2 = 0.5; once more than 2 s have passed, LoadNextLevel runs
            // and resets it to 1.
            if (level.ReachedExit && level.LevelType != LevelType.BossLevel)
            {
                levelClearedTime += gameTime.ElapsedGameTime;
                fadeAlpha = 1f - (float)levelClearedTime.TotalSeconds / 2.0f;
                if (levelClearedTime > TimeSpan.FromSeconds(2))
                {
                    LoadNextLevel();
                }
            }

            if (isDialogVisible)
            {
                // transitionTime grows by 20 per second from 1, so its log reaches 1 when it hits
                // 10, about 0.45 s after the dialog appears. After 0.1 s it is 3 and progress is
                // about 0.48.
                transitionTime += (float)(gameTime.ElapsedGameTime.TotalSeconds * 20);
                transitionProgress = (float)Math.Min(Math.Log10(transitionTime), 1.0f);
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            PlayerIndex playerIndex;

            // In Glaci games, player two joins by pressing Start on any pad or G on the keyboard.
            // With a null index the call reports who pressed, and only an index other than
            // ControllingPlayer activates player two.
            if (GameProgress.ActivePlayerType == PlayerType.Glaci && !IsPlayerTwoActive &&
                 (input.IsNewButtonPress(Buttons.Start, null, out playerIndex) ||
                 input.IsNewKeyPress(Keys.G, null, out playerIndex)
                 )
                   )
            {
                if (playerIndex != ControllingPlayer)
                {
                    IsPlayerTwoActive = true;
                    PlayerTwoControllerIndex = playerIndex;
                }
            }


            // Keyboard and pad state are read at ControllingPlayer's slot.
            var padIndex = (int)ControllingPlayer;
            var keyboardState = input.CurrentKeyboardStates[padIndex];
            var gamePadState = input.CurrentGamePadStates[padIndex];

            var gamepadDisconnected = !gamePadState.IsConnected &&
                                             input.GamePadWasConnected[padIndex];

            // This is held state, not a new press; the branches below either compare it with
            // wasContinuePressed or accept it directly.
            var proceedButtonPressed = keyboardState.IsKeyDown(Keys.Space) ||
                             gamePadState.IsButtonDown(ContinueButton);

            // Menu cancel or a new B key press by the controlling player counts as back.
            var backButtonPressed = input.IsMenuCancel(ControllingPlayer, out playerIndex) || input.IsNewKeyPress(Keys.B, ControllingPlayer, out playerIndex);


            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!
            if (input.IsPauseGame(ControllingPlayer) || gamepadDisconnected)
            {
                // Pause takes precedence over every other state this frame.
                isGamePaused = true;
                level.PauseMusic();
            }
            else if (isGameOverContinueScreen)
            {
                // Continues on a fresh press: it builds a new GameProgress with StartingLives (3)
                // and the same player type, keeps only the continue level code, and reloads.
                if (proceedButtonPressed && !wasContinuePressed)
                {
                    isGameOverContinueScreen = false;
                    isConfirmExit = false;
                    isGamePaused = false;

                    var tmpSave = GameProgress.OnContinueLevel;
                    GameProgress = new GameProgress(StartingLives, GameProgress.ActivePlayerType);
                    GameProgress.CurrentLevel = tmpSave;
                    GameProgress.OnContinueLevel = tmpSave;
                    LoadNextLevel();
                }
                else if (backButtonPressed)
                {
                    // Exit the game, back to the menu.
                    ExitScreen();
                    // Leaving from game over rebuilds the menu screens directly, while the
                    // confirm-exit path goes through LoadingScreen.
                    ScreenManager.AddScreen(new BackgroundScreen("background"), null);
                    ScreenManager.AddScreen(new MainMenuScreen(), null);
                    isGameOverContinueScreen = false;
                }
                wasContinuePressed = proceedButtonPressed;
            }
            else if (isConfirmExit)
            {
                // Back returns to the pause overlay, and menu select confirms leaving for the main
                // menu.
                if (backButtonPressed)
                {
                    isConfirmExit = false;
                }
                else
                {
                    if (isGameOverContinueScreen && proceedButtonPressed)
                    {
                    }
                    else if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                    {
                        // Exit the game, back to the menu.
                        LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen("background"),
                                           new MainMenuScreen());
                    }
                }
            }
            else if (isGamePaused)
            {
                // Resumes on held proceed without the edge check used elsewhere; Back moves to the
                // exit confirmation.
                if (proceedButtonPressed)
                {
                    isGamePaused = false;
                }
                else if (backButtonPressed)
                {
                    isConfirmExit = true;
                }
            }
            else
            {
                if (GameProgress.PlayerLives < 1)
                {
                    if (backButtonPressed)
                    {
                        // Exit the game, back to the menu.
                        ExitScreen();
                        ScreenManager.AddScreen(new BackgroundScreen("background"), null);
                        ScreenManager.AddScreen(new MainMenuScreen(), null);
                    }

                }
                // On a fresh proceed press the first matching case wins. Nothing happens when out
                // of lives, and a dead player respawns. When time is exactly zero, an exit loads
                // the next level; otherwise a bonus level jumps to one of two codes it supplies,
                // and any other level respawns the player.
                if (!wasContinuePressed && proceedButtonPressed)
                {
                    // Don't do anything if we ran out of lives. They should push back
                    // to leave the screen.
                    if (GameProgress.PlayerLives < 1)
                    {

                    }
                    else if (!level.IsPlayerAlive)
                    {
                        level.StartNewLife();
                    }
                    else if (level.TimeRemaining == TimeSpan.Zero)
                    {
                        if (level.ReachedExit)
                        {
                            LoadNextLevel();
                        }
                        else
                        {
                            // Bonus levels get special handling.
                            if (level.LevelType == LevelType.BonusLevel)
                            {
                                // IsMoreFreezeEverything picks NextLevelCode over NextCodeC.
                                if (level.IsMoreFreezeEverything)
                                {
                                    // go to next level
                                    GameProgress.CurrentLevel = level.NextLevelCode;
                                }
                                else
                                {
                                    GameProgress.CurrentLevel = level.NextCodeC;
                                }

                                LoadNextLevel();
                            }
                            else
                            {
                                level.StartNewLife();
                            }

                        }
                    }
                    // Any fresh proceed press also clears the pause flag.
                    isGamePaused = false;
                }

                // Gameplay input reaches the level under the same alive, time and pause conditions
                // that Update uses to advance it.
                if (level.IsPlayerAlive &&
                   level.TimeRemaining > TimeSpan.Zero &&
                   !isGamePaused)
                {
                    level.HandleInput(input);
                }

                wasContinuePressed = proceedButtonPressed;
            }
            // Proceed in any state hides the dialog, so the next overlay restarts its slide-in
            // animation from zero.
            if (proceedButtonPressed)
            {
                isDialogVisible = false;
            }
        }


        #endregion

        public override void Draw(GameTime gameTime)
        {
            var spriteBatch = ScreenManager.SpriteBatch;

            //Draw the layers
            level.Draw(gameTime, spriteBatch, fadeAlpha);

            // The HUD draws on top of the faded level. During screen transitions the whole back
            // buffer is then darkened by TransitionPosition.
            DrawHud();
            base.Draw(gameTime);

            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(TransitionPosition);
        }

        private void DrawHud()
        {
            var spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            // A fixed 1080×520 frame at (100, 100) anchors the HUD: its left edge at x=100, its
            // centre at (640, 360) and its right edge at 1180 position every element below.
            Rectangle backgroundBounds = new Rectangle(100, 100, 1080, 520);

            // Minutes are unpadded and seconds are padded to two digits; for example, 65 s shows
            // TIME: 1:05.
            string stageTimeString = "TIME: " + level.TimeRemaining.Minutes.ToString("0") +
                        ":" + level.TimeRemaining.Seconds.ToString("00");
            Color stageTimeColor;

            // At or below 10 s the timer blinks once per second: 7.4 s truncates to 7, which is
            // odd, so it shows Violet, while 6.9 s gives 6 and PowderBlue. Reaching the exit stops
            // the blinking.
            if (level.TimeRemaining > WarningTime ||
                level.ReachedExit ||
                (int)level.TimeRemaining.TotalSeconds % 2 == 0)
            {
                stageTimeColor = Color.PowderBlue;
            }
            else
            {
                stageTimeColor = Color.Violet;
            }

            float hudLocationY = 50f;
            Vector2 scorePosition = new Vector2(backgroundBounds.Left, hudLocationY);
            Vector2 livesPosition = new Vector2(backgroundBounds.Left + 175, hudLocationY);
            Vector2 gemPosition = new Vector2(backgroundBounds.Left + 250, hudLocationY);
            Vector2 timerPosition = new Vector2(backgroundBounds.Center.X - 50, hudLocationY);
            Vector2 infoPosition = new Vector2(backgroundBounds.Right - 200, hudLocationY);

            // Draw avatar, gem, and score icon display
            // DEPENDS ON THE GAMEPLAY TYPE!!!
            spriteBatch.Draw(playerFace, livesPosition - new Vector2(playerFace.Width, 0),
                Color.White);
            // Icons are drawn to the left of their positions, offset by their own width, so the
            // counts drawn at those positions sit just to the right of them.
            spriteBatch.Draw(gemIcon, gemPosition - new Vector2(gemIcon.Width, 0), Color.White);

            // Draw PLAYER SCORE, LIVES, GEMS COLLECTED, AND TIME
            DrawShadowedString(hudFont, string.Format("1P {0:0000000}", GameProgress.PlayerScore), scorePosition, Color.White);
            DrawShadowedString(hudFont, string.Format("x{0}", GameProgress.PlayerLives), livesPosition, Color.White);
            DrawShadowedString(hudFont, string.Format("x{0:000}", GameProgress.GemsCollected), gemPosition, Color.White);
            DrawShadowedString(hudFont, stageTimeString, timerPosition, stageTimeColor);

            // if player two isnt active and the game is played as Glaci
            if (!IsPlayerTwoActive && CurrentGameProgress.ActivePlayerType == PlayerType.Glaci)
            {
                // player two can indicate activity
                DrawShadowedString(hudFont, "Player 2 Press Start", infoPosition, Color.White);
            }


            spriteBatch.End();

            // Determine the status overlay message to show.
            Texture2D status = null;
            // Only one overlay is shown, chosen in this order: timeout, game over, death, exit
            // confirmation, pause. At timeout the win overlay needs a boss level with its exit
            // reached, and the lose overlay shows when the exit was not reached. A non-boss exit
            // at zero time shows nothing.
            if (level.TimeRemaining == TimeSpan.Zero)
            {
                if (level.ReachedExit)
                {
                    if (level.LevelType == LevelType.BossLevel)
                    {

                        status = winOverlay;
                    }
                }
                else
                {

                    status = loseOverlay;
                }
            }
            else if (isGameOverContinueScreen)
            {
                status = gameoverOverlay;
            }
            else if (!level.IsPlayerAlive)
            {
                status = diedOverlay;
            }
            else if (isConfirmExit)
            {
                status = confirmOverlay;
            }
            else if (isGamePaused)
            {
                status = pauseOverlay;
            }

            if (status != null)
            {
                // The first frame an overlay appears restarts its animation; isDialogVisible then
                // keeps it running until proceed is pressed in HandleInput.
                if (!isDialogVisible)
                {
                    isDialogVisible = true;
                    transitionProgress = 0;
                    transitionTime = 1f;
                }


                // Dims the scene by up to 75% as the overlay animates in.
                ScreenManager.FadeBackBufferToBlack(transitionProgress * 0.75f);


                spriteBatch.Begin();


                var statusSize = new Vector2(status.Width, status.Height);
                // Centres the overlay in the frame but starts it 200 px higher, sliding it down
                // and fading it in as transitionProgress goes from 0 to 1; at 0.5 it is 100 px
                // above centre at half opacity.
                var statusPosition = new Vector2(backgroundBounds.Center.X - statusSize.X / 2, backgroundBounds.Center.Y - statusSize.Y / 2 - (1.0f - transitionProgress) * 200);
                spriteBatch.Draw(status, statusPosition, Color.White * transitionProgress);
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Draws a black copy one pixel down and to the right before the coloured text. With the
        /// default deferred sorting of Begin(), draw order rather than the layer depth values puts
        /// the shadow underneath.
        /// </summary>
        private void DrawShadowedString(SpriteFont font, string value, Vector2 position, Color color)
        {
            var spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.DrawString(font, value, position + new Vector2(1.0f, 1.0f), Color.Black, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0.01f);
            spriteBatch.DrawString(font, value, position, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
        }

    }
}
