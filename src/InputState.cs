/*
 * Samples the keyboard and each of the four gamepad slots on every call to Update, and keeps the
 * previous sample beside the current one so a query can tell a press (down now, up before) from a
 * hold. The two press helpers either check one player's slot or, given null, try slots One to Four
 * in turn and report the first match. The menu and pause helpers combine those checks over fixed
 * keys and buttons. Update must run once per frame before any query, or the same press keeps
 * matching and new ones are missed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace FreezeEverything
{
    /// <summary>
    /// Reads the keyboard and the four gamepads once a frame and keeps the previous frame's
    /// states, so a press can be told from a hold. The keyboard belongs to PlayerIndex.One; the
    /// other slots hold no keys.
    /// </summary>
    public class InputState
    {
        /// <summary>
        /// Sizes every per-player array below; each is indexed by (int)PlayerIndex, so it must
        /// cover the four gamepad slots.
        /// </summary>
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];
        /// <summary>
        /// Becomes true the first frame a pad reports connected and is never set back to false
        /// here, so it records that the slot was ever used.
        /// </summary>
        public readonly bool[] GamePadWasConnected = new bool[MaxInputs];

        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // Current is copied into Last before the new sample is taken; in the other order
                // Last would equal Current and no new press could ever be seen.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // Only slot One reads the real keyboard; the others get an empty state with no key
                // down, so a key press can only be reported for PlayerIndex.One.
                CurrentKeyboardStates[i] = i == (int)PlayerIndex.One ? Keyboard.GetState() : new KeyboardState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                    GamePadWasConnected[i] = true;
            }
        }

        /// <summary>
        /// A key pressed this frame and not the last; a null controllingPlayer accepts any player
        /// and reports who pressed.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key);
            }
            // With no controlling player, the || chain tries players One to Four and stops at the
            // first match; every call assigns playerIndex, so on true it names that player and on
            // false it is left as Four.
            return IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Four, out playerIndex);
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }
            // Same order and out value as the any-player case of IsNewKeyPress.
            return IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Four, out playerIndex);
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Keys are tried before buttons, so when several inputs are new in one frame
            // playerIndex comes from the first match in this order.
            return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Escape and Back are also pause inputs, so one press can satisfy both this and
            // IsPauseGame.
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            // Who pressed is not needed here, so the out value is dropped.
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // Start counts here as well as in IsMenuSelect.
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }
    }
}
