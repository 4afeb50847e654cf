/*
 * Declares two small enums for actors: ActorDirection gives four facing directions, and
 * AttackState names four steps of an attack, from NotAttacking to AttackEnded.
 */
using FarseerPhysics.Dynamics;
using FreezeEverything.Model;
using FreezeEverything.View;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
namespace FreezeEverything.Actors
{
    internal enum ActorDirection
    {
        Right,
        Left,
        Up,
        Down
    }

    internal enum AttackState
    {
        NotAttacking,
        AttackStarted,
        AttackInProgress,
        AttackEnded
    }
}
