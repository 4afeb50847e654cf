/*
 * Four screen states numbered 0 to 3, so the default is TransitioningOn.
 */
namespace FreezeEverything
{
    public enum ScreenState
    {
        TransitioningOn = 0,
        Active = 1,
        TransitioningOff = 2,
        Hidden = 3
    }
}
