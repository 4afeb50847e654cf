/*
 * Numbers the collision groups 0 to 3, with Default as zero.
 */
namespace FreezeEverything.Actors
{
    internal enum CollisionGroups
    {
        Default = 0,
        World = 1,
        Player = 2,
        Enemies = 3
    }
}
