/*
 * A small physics-driven fireball that sets a player ablaze on contact and then dies. The
 * constructor builds a pointed polygon body and hooks handleCollision to its fixtures. Update runs
 * after the base model update and either counts down the death timer or kills the fireball once it
 * has stopped. killFireball is the single way into dying: it takes the body out of physics and
 * starts a DeathTime countdown, after which IsActiveInGame becomes false. The optional OnUpdate
 * callback lets a sprite follow the model each frame.
 */
using System;
using FarseerPhysics.Dynamics;
using FreezeEverything.Game;
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using FreezeEverything.Actors;
using FarseerPhysics.Common;

namespace FreezeEverything.Actors.Projectiles
{
    class MiniFireBall : PhysicsModel
    {
        const float ModelScale = 0.83f;
        const float Density = 3.4f;
        public const float XVelocity = 2F;


        /// <summary>
        /// Six points outline a dart pointing toward +X. Scaling by 0.83 moves the tip from 0.2 to
        /// 0.166 and the tail from -0.8 to -0.664, so the body is 0.83 units long. A new list is
        /// built on every read.
        /// </summary>
        static Vertices MfbVertices
        {
            get
            {
                Vertices vertices = new Vertices();
                vertices.Add(new Vector2(0.200000F, 0.000000F) * ModelScale);
                vertices.Add(new Vector2(-0.200000F, 0.150000F) * ModelScale);
                vertices.Add(new Vector2(-0.700000F, 0.200000F) * ModelScale);
                vertices.Add(new Vector2(-0.800000F, 0.000000F) * ModelScale);
                vertices.Add(new Vector2(-0.700000F, -0.200000F) * ModelScale);
                vertices.Add(new Vector2(-0.200000F, -0.150000F) * ModelScale);
                return vertices;
            }
        }

        Random mfbRandom = new Random(828280);

        public TimeSpan StunTime
        {
            get
            {
                return TimeSpan.FromMilliseconds(1500f);
            }
        }

        public TimeSpan DeathTime
        {
            get
            {
                return TimeSpan.FromMilliseconds(500f);
            }
        }

        bool isDying = false;
        public TimeSpan DeathProgressTime { get; private set; }

        public Action<GameTime> OnUpdate = null;

        public ActorDirection Direction { get; private set; }

        public MiniFireBall(World physicsWorld, Vector2 position, ActorDirection throwerDirection)
            : base(physicsWorld, position, MfbVertices, Density)
        {
            Direction = throwerDirection;

            // Every fixture of the body gets the same material, collision filter and handler.
            this.Body.FixtureList.ForEach(fx =>
                {
                        fx.Restitution = 0.1f;
                        fx.Friction = 0.5f;
                        fx.CollisionFilter.CollisionCategories = Category.Cat6;
                        // The fireball belongs to Cat6 and touches only the categories passed to
                        // CoCats.CollidesWith.
                        fx.CollisionFilter.CollidesWith = CoCats.CollidesWith(Category.Cat1, Category.Cat5, Category.Cat3);
                        fx.OnCollision += handleCollision;
                });
        }

        bool handleCollision(Fixture mfbFixture, Fixture fixture2, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // An already disabled contact is reported as not colliding, and the player check is
            // skipped.
            if (!contact.Enabled)
            {
                return false;
            }
            if (fixture2.Body.UserData is Player)
            {
                Player player = fixture2.Body.UserData as Player;
                // StunTime of 1500 ms reaches Ablaze as 1.5 seconds.
                player.Ablaze((float)StunTime.TotalSeconds);
                killFireball();
            }
            return true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if(!this.IsActiveInGame)
            {
                return;
            }

            if (isDying)
            {
                // For example, with 500 ms left and a 16 ms frame, 484 ms remain; about 32 frames
                // later the value drops below zero.
                DeathProgressTime = TimeSpan.FromMilliseconds(DeathProgressTime.TotalMilliseconds - gameTime.ElapsedGameTime.TotalMilliseconds);
                if (DeathProgressTime < TimeSpan.Zero) //End of death. Flags the fireball to be discarded.
                {
                    DeathProgressTime = TimeSpan.Zero;
                    IsActiveInGame = false;
                }
            }
            else
            {
                // Only an exactly zero velocity counts as stopped.
                if (this.Body.LinearVelocity == Vector2.Zero)
                {
                    killFireball();
                }
            }
            // OnUpdate is called while dying too, so the trail fades out.
            if (OnUpdate != null)
            {
                OnUpdate(gameTime);
            }
        }

        private void killFireball()
        {
            // Calling this again while dying restarts the countdown from the full DeathTime.
            IsActiveInPhysics = false;
            isDying = true;
            DeathProgressTime = DeathTime;
        }
    }
}
