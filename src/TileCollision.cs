/*
 * Numbering starts at 1, so a zero value is neither Impassable nor Platform.
 */
namespace FreezeEverything
{
    internal enum TileCollision
    {
        Impassable = 1,
        Platform = 2
    }
}
