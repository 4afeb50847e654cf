/*
 * Numbers the levels 0 to 9. The seven colour levels come first, then the bonus, boss and forest
 * levels, and C# allows the trailing comma.
 */
using FreezeEverything.Actors;
using FreezeEverything.Actors.Enemies;
using FreezeEverything.Actors.Props;
using FreezeEverything.Model;
using FreezeEverything.View.Level;
using Microsoft.Xna.Framework;
namespace FreezeEverything.Game
{
    public enum LevelType
    {
        GreenLevel = 0,
        YellowLevel = 1,
        OrangeLevel = 2,
        IndigoLevel = 3,
        BlueLevel = 4,
        VioletLevel = 5,
        RedLevel = 6,
        BonusLevel = 7,
        BossLevel = 8,
        ForestLevel = 9,
    }
}
