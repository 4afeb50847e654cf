using System;
using Microsoft.Xna.Framework;

namespace FreezeEverything
{
    /// <summary>
    /// Custom EventArgs, which includes the PlayerIndex of the player
    /// who provoked the event.
    /// </summary>
    class PlayerIndexEventArgs : EventArgs
    {
        /// <summary>
        /// The index is stored once and exposed read-only, so handlers cannot change which player
        /// raised the event.
        /// </summary>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        PlayerIndex playerIndex;

        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
