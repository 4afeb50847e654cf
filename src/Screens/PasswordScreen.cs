/*
 * Lets the player enter a six-letter password, A to Z in each slot, to resume from a level.
 * HandleInput moves the focused slot left or right, steps its letter on a single press, and
 * repeats the step while a stick or arrow key is held. Update feeds elapsed time into the repeat
 * timers that HandleInput uses up. Confirming checks the password with PasswordUtil, works out a
 * player type from the returned level, and hands both to the main menu screen before removing
 * itself; back or cancel just removes the screen.
 */
using System;
using System.Collections.Generic;
using FreezeEverything.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FreezeEverything.Actors;

namespace FreezeEverything.Screens
{
    class PasswordScreen : GameScreen
    {
        private List<Char> characterList;
        private ContentManager content;
        private Texture2D passwordBg;
        /// <summary>
        /// Index into characterList of the slot being edited; the shift methods keep it within 0 to
        /// Count - 1.
        /// </summary>
        private int focusCharacter;
        private MainMenuScreen mainMenuScreen;
        /// <summary>
        /// Latch for stick moves: it is cleared after a move and set again only when the stick
        /// returns near centre, so one tilt moves focus by one slot.
        /// </summary>
        private bool isNewHorizontalPress;
        /// <summary>
        /// Set while up is held past the 0.7 threshold; together with continuousDown it drives both
        /// timers in Update.
        /// </summary>
        private bool continuousUp;
        private bool continuousDown;
        /// <summary>
        /// Seconds of auto-repeat available to spend; HandleInput uses them up in 0.15 s steps.
        /// </summary>
        private double continuousTimer;
        /// <summary>
        /// Length of the current hold; repeat time only starts to build after 0.4 s.
        /// </summary>
        private double delayTimer;
        public PasswordScreen(MainMenuScreen mainMenuScreen)
            : base()
        {
            this.characterList = new List<char> { 'A', 'A', 'A', 'A', 'A', 'A' };
            this.passwordBg = null;
            this.focusCharacter = 0;
            this.isNewHorizontalPress = true;
            this.continuousUp = false;
            this.continuousDown = false;
            this.continuousTimer = 0;
            this.delayTimer = 0;
            this.mainMenuScreen = mainMenuScreen;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // The content manager and the background are loaded once and kept if LoadContent runs
            // again.
            if (content == null)
            {
                content = SpriteManager.ContentManager;
            }

            if (passwordBg == null)
            {
                passwordBg = content.Load<Texture2D>("PassWordBg");
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // For example, holding for 0.7 s builds about 0.3 s of repeat time after the 0.4 s
            // delay, which HandleInput turns into two letter steps.
            if (continuousDown || continuousUp)
            {
                delayTimer += gameTime.ElapsedGameTime.TotalSeconds;

                if (delayTimer > 0.4)
                {
                    continuousTimer += gameTime.ElapsedGameTime.TotalSeconds;
                }
            }
            else
            {
                continuousTimer = 0;
                delayTimer = 0;
            }
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            // Returning the stick within ±0.5 re-arms the latch, and the gap up to the 0.7 move
            // threshold keeps a stick resting near the threshold from triggering repeated moves.
            if ((ControllingPlayer != null) && (input.CurrentGamePadStates[(int)ControllingPlayer].ThumbSticks.Left.X > -0.5f &&
                                                input.CurrentGamePadStates[(int)ControllingPlayer].ThumbSticks.Left.X < 0.5f))
            {
                isNewHorizontalPress = true;
            }

            PlayerIndex playerIndex;

            // The operands run left to right, so IsNewButtonPress writes playerIndex before the
            // stick test reads it.
            if (input.IsNewButtonPress(Buttons.DPadLeft, ControllingPlayer, out playerIndex) ||
                (isNewHorizontalPress && input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left.X < -0.7f) ||
                input.IsNewKeyPress(Keys.Left, ControllingPlayer, out playerIndex))
            {
                shiftFocusLeft();
                isNewHorizontalPress = false;
            }

            if (input.IsNewButtonPress(Buttons.DPadRight, ControllingPlayer, out playerIndex) ||
                (isNewHorizontalPress && input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left.X > 0.7f) ||
                input.IsNewKeyPress(Keys.Right, ControllingPlayer, out playerIndex))
            {
                shiftFocusRight();
                isNewHorizontalPress = false;
            }

            // Single steps: Down moves toward Z and Up moves toward A, wrapping at both ends.
            if (input.IsMenuDown(ControllingPlayer) || input.IsNewKeyPress(Keys.Down, ControllingPlayer, out playerIndex))
            {
                incrementCurrentCharacter();
            }

            if (input.IsMenuUp(ControllingPlayer) || input.IsNewKeyPress(Keys.Up, ControllingPlayer, out playerIndex))
            {
                decrementCurrentCharacter();
            }

            if (ControllingPlayer != null)
            {
                // Held arrow keys override the stick as full deflection, and Down wins if both are
                // held because it is checked last.
                double posDiffStick = input.CurrentGamePadStates[(int)ControllingPlayer].ThumbSticks.Left.Y;

                if (input.CurrentKeyboardStates[(int)ControllingPlayer].IsKeyDown(Keys.Up))
                {
                    posDiffStick = 1.0;
                }
                if (input.CurrentKeyboardStates[(int)ControllingPlayer].IsKeyDown(Keys.Down))
                {
                    posDiffStick = -1.0;
                }

                if (posDiffStick > 0.7)
                {
                    continuousUp = true;
                } 
                else if (posDiffStick < -0.7)
                {
                    continuousDown = true;
                } 
                else
                {
                    continuousDown = false;
                    continuousUp = false;
                    continuousTimer = 0;
                }

                // Each whole 0.15 s of built-up repeat time gives one step, so a long frame can
                // give several steps at once.
                while(continuousTimer > 0.15)
                {
                    continuousTimer -= 0.15;

                    if (continuousUp)
                    {
                        decrementCurrentCharacter();
                    }
                    else if (continuousDown)
                    { 
                        incrementCurrentCharacter();
                    }
                }

                if (continuousTimer <= 0)
                {
                    continuousTimer = 0;
                }
            }
            else
            {
                // With no controlling player there is no per-player state to read, so repeating is
                // turned off.
                continuousUp = false;
                continuousDown = false;
                continuousTimer = 0;
            }


            if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex) ||
                input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex) ||
                input.IsNewKeyPress(Keys.Escape, ControllingPlayer, out playerIndex))
            {
                ExitPasswordScreen();
            }
            
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex) ||
                input.IsNewKeyPress(Keys.Space, ControllingPlayer, out playerIndex))
            {
                // The six letters are joined in slot order to form the password string.
                string password = new string(characterList.ToArray());
                string level;

                if (PasswordUtil.IsValidPassword(password, out level))
                {
                    PlayerType selectedPlayerType = PlayerType.Unspecified;

                    // A level starting with K or B maps to Esko, M maps to Glaci and S maps to
                    // Ferni; any other level is read as a number below.
                    if (level.StartsWith("K") || level.StartsWith("B"))
                    {
                        selectedPlayerType = PlayerType.Esko;
                    }
                    else if (level.StartsWith("M"))
                    {
                        selectedPlayerType = PlayerType.Glaci;
                    }
                    else if (level.StartsWith("S"))
                    {
                        selectedPlayerType = PlayerType.Ferni;
                    }
                    else
                    {
                        // int.Parse throws on text that is not a number, so PasswordUtil must
                        // return a number in this case. For example, level 100 gives Glaci, 155 or
                        // more gives Ferni, and below 78 gives Esko.
                        int levelInt = int.Parse(level);

                        if (levelInt >= 155)
                        {
                            selectedPlayerType = PlayerType.Ferni;
                        }
                        else if (levelInt >= 78)
                        {
                            selectedPlayerType = PlayerType.Glaci;
                        }
                        else
                        {
                            selectedPlayerType = PlayerType.Esko;
                        }
                    }

                    mainMenuScreen.SetPlayerType(selectedPlayerType, level);
                    ExitPasswordScreen();
                }
                else
                {
                    // An invalid password plays a sound and leaves the screen open for another
                    // try.
                    SpriteManager.PlaySound(SoundList.Sounds.PlayerIsKilledWhenFinalPlayerIsKilled, true);
                }
            }
        }

        private void ExitPasswordScreen()
        {
            ScreenManager.RemoveScreen(this);
        }

        private void shiftFocusLeft()
        {
            // Focus stops at the first slot instead of wrapping.
            this.focusCharacter = Math.Max(0, focusCharacter - 1);
        }

        private void shiftFocusRight()
        {
            // Focus stops at the last slot instead of wrapping.
            this.focusCharacter = Math.Min(characterList.Count - 1, focusCharacter + 1);
        }

        private void incrementCurrentCharacter()
        {
            char currentChar = characterList[focusCharacter];
            int nextChar = currentChar + 1;
            // 90 and 65 are the character codes of 'Z' and 'A', so stepping past Z wraps back to
            // A.
            if (nextChar > 90)
            {
                nextChar = 65;
            }

            characterList[focusCharacter] = (char)nextChar;
        }

        private void decrementCurrentCharacter()
        {
            char currentChar = characterList[focusCharacter];
            int nextChar = currentChar - 1;
            // Stepping below A wraps to Z, mirroring the increment.
            if (nextChar < 65)
            {
                nextChar = 90;
            }
            
            characterList[focusCharacter] = (char)nextChar;
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 startPosition = new Vector2(640, 550);
            Vector2 characterSize = font.MeasureString("A A A A A A");

            int characterOffset = 50;
            // With 6 slots, startOffset is 150, so the slots sit at x = 490, 540, … 740 around the
            // centre at 640.
            int startOffset = (characterList.Count / 2) * characterOffset;

            spriteBatch.Begin();

            if (passwordBg != null)
            {
                spriteBatch.Draw(passwordBg, Vector2.Zero, Color.White);
            }

            for (int i = 0; i < characterList.Count; i++)
            {
                float posX = startPosition.X + i * characterOffset - startOffset;
                Vector2 pos = new Vector2(posX, startPosition.Y);
                Color color = i == focusCharacter ? Color.Yellow : Color.White;
                // The focused letter pulses between scale 1 and about 1.33, following the cosine
                // of clock time with a period of about 6.3 s.
                float scale = i == focusCharacter ? (float)((Math.Cos(DateTime.Now.TimeOfDay.TotalSeconds)+1)/6+1) : 1;
                spriteBatch.DrawString(font, this.characterList[i].ToString(), pos, color, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }
    }
}
