/*
 * Simulates a thrown fish as a small diamond-shaped Farseer body that stuns, kills or damages what
 * it hits, depending on who threw it, and then retires itself. The collision handler and Update
 * share the RespondsToCollisions flag and lifeTime. A hit, a landing or a timeout clears the flag.
 * After that the fish keeps contact only with Tile bodies and is pushed downward. Update then
 * switches off physics, and on a later frame switches off game activity.
 */
using System;
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;
using FreezeEverything.View;
using FreezeEverything.Actors.Enemies;
using FreezeEverything.Actors.Props;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.Game;

namespace FreezeEverything.Actors.Projectiles
{
    class FishProjectile : PhysicsModel
    {
        /// <summary>
        /// Full extent of the diamond; the vertices use half of each value, so the tips lie at
        /// ±0.328125 on X and ±0.1 on Y.
        /// </summary>
        public const float ModelWidth = 0.65625f;
        public const float ModelHeight = 0.2f;
        private const float Density = 1f;

        /// <summary>
        /// Used only once, in the constructor, to pick the starting rotation.
        /// </summary>
        private Random fishRandom = new Random(828280);
        TimeSpan lifeTime = TimeSpan.Zero;
        /// <summary>
        /// Cleared by a moving enemy or boss hit, by landing or a timeout for non-Ferni owners, or
        /// by falling below Y -10; nothing sets it back to true.
        /// </summary>
        bool RespondsToCollisions = true;
        /// <summary>
        /// Builds a new four-point diamond on each access, listed counter-clockwise from the right
        /// tip.
        /// </summary>
        private static Vertices FishVertices
        {
            get
            {
                Vertices verts = new Vertices();
                verts.Add(new Vector2((ModelWidth / 2), 0));
                verts.Add(new Vector2(0, ModelHeight / 2));
                verts.Add(new Vector2(-(ModelWidth / 2), 0));
                verts.Add(new Vector2(0, -(ModelHeight / 2)));
                return verts;
            }
        }

        public TimeSpan StunTime
        {
            get { return TimeSpan.FromMilliseconds(500); }
        }

        public PlayerType OwnerType { get; private set; }

        public FishProjectile(World physicsWorld, Vector2 position, PlayerType ownerType)
            : base(physicsWorld, position, FishVertices, Density)
        {
            // Every fixture gets the same low-bounce setup, Cat5 category, mask and handler, so
            // the whole body acts as one projectile.
            Body.FixtureList.ForEach(fx =>
                {
                    fx.Restitution = 0.1f;
                    fx.CollisionFilter.CollisionCategories = Category.Cat5;
                    fx.CollisionFilter.CollidesWith = CoCats.CollidesWith(Category.Cat2, Category.Cat6, Category.Cat3, Category.Cat8);

                    fx.OnCollision += handleCollision;
                });
            this.OwnerType = ownerType;
            // NextDouble is in [0,1), so subtracting 0.5 gives a starting tilt in [-0.5, 0.5)
            // radians.
            Body.Rotation = (float)fishRandom.NextDouble() - 0.5f;
        }

        /// <summary>
        /// Farseer callback: returning false cancels the contact so the fish passes through, while
        /// true lets the physics resolve it.
        /// </summary>
        private bool handleCollision(Fixture fishFixture, Fixture fixture2, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            if (!contact.Enabled) return false;
            if (!RespondsToCollisions)
            {
                // A retired fish still collides with Tile bodies but passes through everything
                // else.
                return fixture2.Body.UserData is Tile;
            }

            // Either axis at 0.1 or faster counts as moving; for example, velocity (0.05, -0.2) is
            // moving, while (0.05, 0.05) is not.
            bool isMoving = Math.Abs(Body.LinearVelocity.X) >= 0.1f || Math.Abs(Body.LinearVelocity.Y) >= 0.1f;

            if (fixture2.Body.UserData is Enemy)
            {
                // Any moving hit on an enemy retires the fish, whoever threw it, so it cannot
                // score a second target.
                if (isMoving)
                {
                    RespondsToCollisions = false;
                }
                if (OwnerType == PlayerType.Ferni)
                {
                    if (!isMoving)
                    {
                        return false;
                    }
                    else
                    {
                        (fixture2.Body.UserData as Enemy).OnEnemyKilled(this);
                    }
                }
                else
                {
                    // For other owners, a moving fish stuns for StunTime (500 ms) and plays the
                    // hit sound; a resting one still collides but does nothing else.
                    if (isMoving)
                    {
                        (fixture2.Body.UserData as Enemy).OnEnemyStunned(this, StunTime);
                        SpriteManager.PlaySound(SoundList.Sounds.EnemiesAndKingBaddieAreHitByAFishOrFerniesKnife_MenuUpDownNoise);
                    }
                }
            }
            else if (fixture2.Body.UserData is Boss)
            {
                if (isMoving)
                {
                    RespondsToCollisions = false;
                }

                // Only Ferni's moving fish damage the boss; other owners' fish just play the hit
                // sound.
                if (OwnerType == PlayerType.Ferni)
                {
                    if (!isMoving)
                    {
                        return false;
                    }
                    else
                    {
                        Boss boss = fixture2.Body.UserData as Boss;
                        boss.Damage(this);
                        SpriteManager.PlaySound(SoundList.Sounds.EnemiesAndKingBaddieAreHitByAFishOrFerniesKnife_MenuUpDownNoise);
                    }
                }
                else
                {
                    if (isMoving)
                    {
                        SpriteManager.PlaySound(SoundList.Sounds.EnemiesAndKingBaddieAreHitByAFishOrFerniesKnife_MenuUpDownNoise);
                    }
                }
            }
            return true;
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Second step of shutdown: physics was switched off on an earlier frame, so now the
            // model leaves the game too.
            if (!RespondsToCollisions && !IsActiveInPhysics)
            {
                IsActiveInGame = false;
                return;
            }
            lifeTime = lifeTime.Add(gameTime.ElapsedGameTime);
            // haven't collided with anything during the arc and we're not ferni
            if (Body.LinearVelocity.Y == 0 && OwnerType != PlayerType.Ferni)
            {
                // Zero vertical speed means a non-Ferni fish has stopped, so it retires, is woken,
                // and has 2 subtracted from its Y velocity; this repeats every frame the speed is
                // zero.
                RespondsToCollisions = false;
                Body.Awake = true;
                Body.LinearVelocity = new Vector2(Body.LinearVelocity.X, Body.LinearVelocity.Y - 2);

            }

            // After 5 s a non-Ferni fish gets the same push on every update, so its Y velocity
            // drops by 2 per frame.
            if (lifeTime.TotalSeconds > 5 && OwnerType != PlayerType.Ferni )
            {
                RespondsToCollisions = false;
                Body.Awake = true;
                Body.LinearVelocity = new Vector2(Body.LinearVelocity.X, Body.LinearVelocity.Y - 2);
            }
            // Example: a non-Ferni fish thrown at 0 s has retired by 5 s. The first update after
            // 10 s turns off physics, and the next update removes it from the game.
            if (!RespondsToCollisions && lifeTime.TotalSeconds > 10)
            {
                IsActiveInPhysics = false;
            }
            else if(Body.Position.Y < -10)
            {
                // destroy this model
                IsActiveInPhysics = false;
                // Clearing the flag here lets the check at the top of the next Update remove the
                // model from the game.
                RespondsToCollisions = false;

            }
        }
    }
}
