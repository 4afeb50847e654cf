/*
 * Three tile kinds numbered 0 to 2, so the default is BlockA.
 */
using FreezeEverything.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace FreezeEverything.View.Level
{
    public enum TileType
    {
        BlockA = 0,
        BlockB = 1,
        Platform = 2
    }
}
