/*
 * Chooses South or Center as an anchor, so a default value reads as South.
 */
namespace FreezeEverything
{
    internal enum AnimationOffsetAnchor
    {
        South = 0,
        Center = 1
    }
}
