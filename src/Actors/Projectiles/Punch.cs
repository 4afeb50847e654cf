/*
 * A short-lived punch hitbox that travels sideways or downward from its owner and kills or stuns
 * an enemy it touches. The constructor records the owner and the start coordinate, sizes the body
 * for the punch direction, wires a collision handler and sets a fixed speed. Update expires the
 * punch once it has travelled past its range. A hit and running out of range both end the punch
 * the same way: IsExpired is set and IsActiveInGame is cleared.
 */
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using FreezeEverything.Game;
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace FreezeEverything.Actors.Projectiles
{
    class Punch : PhysicsModel
    {
        public PlayerType OwnerType { get; private set; }
        public PlayerIndex OwnerIndex { get; private set; }
        #region Private Constants
        static TimeSpan StunTime { get { return TimeSpan.FromSeconds(2); } }
        const float DOWN_PUNCH_SPEED = 5f;
        const float DOWN_PUNCH_DISTANCE = 1.125f;
        const float BLAST_SPEED = 10f;
        const float BLAST_DISTANCE = 1f;
        #endregion

        /// <summary>
        /// Holds Y for downward punches and X otherwise; Update measures the distance travelled
        /// along that single axis from this value.
        /// </summary>
        float startCoordinate = 0;
        bool isDownPunch = false;
        /// <summary>
        /// The two size arguments swap with the direction: a down punch passes 0.6 and 0.06 (wide
        /// and flat), a sideways punch passes 0.06 and 0.5859375 (narrow and tall), and the last
        /// base argument is 0.
        /// </summary>
        public Punch(FarseerPhysics.Dynamics.World physicsWorld, Vector2 position, ActorDirection direction, PlayerType ownerType, PlayerIndex ownerIndex, bool isDownwardPunch)
            : base(physicsWorld, position, (isDownwardPunch) ? 0.6f : 0.06f , (isDownwardPunch) ? 0.06f : 0.5859375f, 0f)
        {
            isDownPunch = isDownwardPunch;
            OwnerType = ownerType;
            OwnerIndex = ownerIndex;
            startCoordinate = isDownwardPunch ? position.Y : position.X;
            IsExpired = false;

            Body.IgnoreGravity = true;
            Body.FixtureList.ForEach(fx =>
            {
                fx.CollisionFilter.CollisionCategories = Category.Cat5;
                fx.CollisionFilter.CollidesWith = CoCats.CollidesWith(Category.Cat2);
                // Assigning with = rather than += replaces any handler already on the fixture.
                // Returning false at the end tells Farseer to disable the contact, so the punch
                // never physically pushes what it touches.
                fx.OnCollision = (fixtureA, fixtureB, contact) =>
                {
                    if (!contact.Enabled)
                    {
                        return false;
                    }

                    if (fixtureB.Body.UserData is Enemy)
                    {
                        var enemy = fixtureB.Body.UserData as Enemy;

                        var amplitude = 0f;

                        

                        // Any freeze state other than Thawed means the hit kills. A thawed enemy
                        // dies only to a Ferni punch and is otherwise stunned for StunTime, which
                        // is 2 seconds.
                        if (enemy.FreezeState != FrozenState.Thawed)
                        {
                            enemy.OnEnemyKilled(this);
                            amplitude = 0.7f;
                        }
                        else
                        {
                            if (OwnerType == PlayerType.Ferni)
                            {
                                enemy.OnEnemyKilled(this);
                                amplitude = 1.0f;
                            }
                            else
                            {
                                enemy.OnEnemyStunned(this, StunTime);
                                amplitude = 0.4f;
                            }
                        }

                        // Vibration strength scales with the enemy's BaddieScale. For example,
                        // killing a frozen enemy with scale 0.5 gives 0.7 × 0.5 = 0.35, felt for
                        // 150 ms on the owner's pad.
                        amplitude *= enemy.BaddieScale;
                        var pulseLength = 150; // ms
                        GamepadManager.SetVibe(OwnerIndex, amplitude, TimeSpan.FromMilliseconds(pulseLength));
                        IsExpired = true;
                        IsActiveInGame = false;

                    }

                    return false;
                };
            });

            if (isDownwardPunch)
            {
                // A down punch moves at BLAST_SPEED along negative Y.
                Body.LinearVelocity = new Vector2(0, -BLAST_SPEED);
            }
            else
            {
                // Left flips the sign, and every other direction sends the punch toward positive X
                // at 10 units per second.
                Body.LinearVelocity = new Vector2((BLAST_SPEED) * ((direction == ActorDirection.Left) ? -1 : 1), 0);
            }
        }

        public bool IsExpired {get;set;}
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // At 10 units per second, a down punch passes 1.125 units after about 0.11 s and a
            // sideways punch passes 1 unit after about 0.1 s. Its velocity is then zeroed so it
            // stops where it is.
            if(isDownPunch)
            {
                if(Math.Abs(this.Position.Y - startCoordinate) > DOWN_PUNCH_DISTANCE)
                {
                    IsExpired = true;
                    IsActiveInGame = false;
                    Body.LinearVelocity = Vector2.Zero;
                }
            }
            else
            {
                if (Math.Abs(this.Position.X - startCoordinate) > BLAST_DISTANCE)
                {
                    IsExpired = true;
                    IsActiveInGame = false;
                    Body.LinearVelocity = Vector2.Zero;
                }
            }
        }
    }
}
