/*
 * Names four kinds of enemy death, implicitly numbered 0 to 3.
 */
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
namespace FreezeEverything.Actors.Enemies
{
    public enum DeathType
    {
        NormalDeath,
        LongRangeDeath,
        MidRangeDeath,
        ObliteratedDeath
    }
}
