/*
 * Lists the stages of a freeze, implicitly numbered from 0: Thawed, then two partial stages before
 * Frozen and FreezeEnding.
 */
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
namespace FreezeEverything
{
    internal enum FrozenState
    {
        Thawed,
        FreezeStarted,
        PartialFreeze1,
        PartialFreeze2,
        Frozen,
        FreezeEnding
    }
}
