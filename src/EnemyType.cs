/*
 * Four enemy kinds numbered 0 to 3, so the default is MonsterA.
 */
using Microsoft.Xna.Framework;
using FreezeEverything.Model;

namespace FreezeEverything
{
    internal enum EnemyType
    {
        MonsterA = 0,
        MonsterB = 1,
        MonsterC = 2,
        MonsterD = 3
    }
}
