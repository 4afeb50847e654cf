/*
 * Lists debug-view material patterns 0 to 8, with Blank as the zero value.
 */
namespace FarseerPhysics.DebugViews
{
    public enum MaterialType
    {
        Blank = 0,
        Circles = 1,
        Dots = 2,
        Face = 3,
        Squares = 4,
        Stars = 5,
        Tiles = 6,
        Waves = 7,
        Pavement = 8
    }
}
