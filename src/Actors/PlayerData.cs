/*
 * Holds per-player settings: a path string and a move speed. PlayerDataStore.Get returns a fresh
 * copy of these settings for each PlayerType.
 */
using Microsoft.Xna.Framework;

namespace FreezeEverything.Actors
{
    internal struct PlayerData
    {
        /// <remarks>
        /// Ideally should be equal to an accepted animation set name.
        /// </remarks>
        public string Path;
        
        public float MoveSpeed;

        /// <summary>
        /// Chaining to this() zeroes every field first, so a struct constructor may assign Path and
        /// MoveSpeed.
        /// </summary>
        public PlayerData(string path) : this()
        {
            this.Path = path;
            this.MoveSpeed = 1.0f;
        }
    }

    internal static class PlayerDataStore
    {
        public static PlayerData Get(PlayerType playerType)
        {
            switch (playerType)
            {
            case PlayerType.Glaci:
                return new PlayerData("Player2") { MoveSpeed = 1.0f };
            case PlayerType.Ferni:
                return new PlayerData("Player3") { MoveSpeed = 1.0f };
            // Esko, Unspecified and any unnamed enum value all get the "Player" path.
            case PlayerType.Esko:
            default:
                return new PlayerData("Player") { MoveSpeed = 1.0f };
            }
        }
    }
}
