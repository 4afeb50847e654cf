/*
 * Unspecified takes value 3, after the three named players.
 */
namespace FreezeEverything.Actors
{
    internal enum PlayerType
    {
        Esko = 0,
        Glaci = 1,
        Ferni = 2,
        Unspecified = 3
    }
}
