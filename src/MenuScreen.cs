using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.Game;

namespace FreezeEverything
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        private string menuTitle;
        protected IList<MenuEntry> MenuEntries { get { return menuEntries; } }
        private List<MenuEntry> menuEntries = new List<MenuEntry>();
        /// <summary>
        /// Index into menuEntries; wraps at both ends when the user moves.
        /// </summary>
        protected int selectedEntry = 0;

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            // Both transitions last half a second, so menus slide in and out.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Allow a derived class to handle core input functions.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
            if (input.IsMenuUp(this.ControllingPlayer))
            {
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;

                SpriteManager.PlaySound(SoundList.Sounds.EnemiesAndKingBaddieAreHitByAFishOrFerniesKnife_MenuUpDownNoise);
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(this.ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;

                SpriteManager.PlaySound(SoundList.Sounds.EnemiesAndKingBaddieAreHitByAFishOrFerniesKnife_MenuUpDownNoise);
            }

            // Accept or cancel the menu?
            PlayerIndex playerIndex;
            if (input.IsMenuSelect(this.ControllingPlayer, out playerIndex))
            {
                // Selection takes precedence; cancel is only checked when nothing was selected.
                OnSelectEntry(selectedEntry, playerIndex);
                SpriteManager.PlaySound(SoundList.Sounds.PlayerEarnsExtraLife_MenuSelectionNoise);
            }
            else if (input.IsMenuCancel(this.ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
                SpriteManager.PlaySound(SoundList.Sounds.PlayersJump);
            }

            
        }


        /// <summary>
        /// Allows derived classes to perform behavior when a menu entry was selected. This
        /// method can be overridden to add a centralized behavior, but if it is removed entirely,
        /// the classes will selectively implement their own function. This base class uses
        /// the menu entry passed to polymorphically handle its own selected behaviors, and 
        /// thus, overriding or removing this method is less beneficial than overriding or
        /// removing an entry's handling procedures.
        /// </summary>
        /// <param name="entryIndex"></param>
        /// <param name="playerIndex"></param>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // For each root-level menu, selectEntry calls a function with the selected entry
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);

            // Each menu entry starts at the top when selected again
            selectedEntry = 0;
        }


        /// <summary>
        /// Handles a user canceling the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen(); // Go back to the game

        }


        /// <summary>
        /// Event handler for when the User selects ok or cancel on the MessageBoxScreen.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            // Adapts the event signature to the cancel behaviour, so cancel actions can be wired
            // as event handlers.
            OnCancel(e.PlayerIndex);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested entry.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only an active screen shows a highlighted entry.
                bool isSelected = this.IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Make some things easier to use
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            SpriteFont font = this.ScreenManager.Font;

            Vector2 position = new Vector2(100, 150);

            // transition stuff
            var transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Entering slides in from the left by up to 256 pixels; leaving slides right by up to
            // 512.
            if (this.ScreenState == ScreenState.TransitioningOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;


            spriteBatch.Begin();

            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = this.IsActive && (i == selectedEntry);

                menuEntry.Draw(this, position, isSelected, gameTime);

                // Entries stack downward by each entry's own height.
                position.Y += menuEntry.GetHeight(this);
            }

            // Draw the menu title.

            Vector2 titlePosition = new Vector2(426, 80);
            Vector2 titleOrigin = font.MeasureString(this.menuTitle) / 2;
            // The title fades out as TransitionPosition grows toward 1.
            Color titleColor = new Color(192, 192, 192) * (1f - TransitionPosition);
            float titleScale = 1.25f;

            titlePosition.Y -= transitionOffset * 100;

            spriteBatch.DrawString(font, this.menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }
    }
}
