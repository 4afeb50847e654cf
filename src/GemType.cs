/*
 * Four gem kinds numbered 0 to 3, so the default is Normal.
 */
using Microsoft.Xna.Framework;
using FreezeEverything.Model;

namespace FreezeEverything
{
    internal enum GemType
    {
        Normal = 0,
        PowerUp = 1,
        Ablaze = 2,
        GoldNugget = 3
    }
}
