/*
 * Numbering starts at 1, so a zeroed FruitType value matches none of the named fruits.
 */
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
namespace FreezeEverything.Actors.Props
{
    public enum FruitType
    {
        Bannana = 1,
        Cherry = 2,
        Grapes = 3,
        GreenApple = 4,
        Peach = 5,
        Pear = 6,
        RedApple = 7
    }
}
