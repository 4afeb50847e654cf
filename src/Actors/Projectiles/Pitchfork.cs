/*
 * Spawns a small triangular sensor body that ignores gravity and bobs up and down while keeping
 * its horizontal speed. It kills a player it touches unless that player is powered up. The
 * constructor sets the fixtures' collision rules and a phase offset. Each Update shrinks a
 * five-second lifetime, recomputes the vertical velocity from it, and switches the object off once
 * the lifetime reaches zero.
 */
using System;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;
using FreezeEverything.Actors.Enemies;
using Microsoft.Xna.Framework;
using FreezeEverything.Model;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Collision.Shapes;

namespace FreezeEverything.Actors.Projectiles
{
    class Pitchfork : PhysicsModel
    {
        // Model Measurements.
        public const float ModelWidth = 1.2f;
        public const float ModelHeight = 0.325F;
        // Physical Properties.
        const float Density = 8f;

        public Pitchfork(World physicsWorld, Vector2 position) : base(physicsWorld, position, PfVertices, Density)
        {
            double randValue = pfRandom.NextDouble();
            
            // Picks the cosine phase: a value below 0.3 gives 0, below 0.6 gives 90, and anything
            // else gives 45.
            offset = randValue < 0.3 ? 0: randValue < 0.6 ? 90 : 45;


            Body.FixtureList.ForEach(fx  =>
            {
                fx.IsSensor = true;
                fx.CollisionFilter.CollisionCategories = CoCats.Pitchfork;
                fx.CollisionFilter.CollidesWith = CoCats.CollidesWith(CoCats.Walls, CoCats.Bullets);
                fx.OnCollision += handleCollision;
            });

            Body.IgnoreGravity = true;
        }

        private static Vertices PfVertices
        {
            get
            {
                Vertices vertices = new Vertices();
                // Counter-clockwise triangle with its tip at (0.24, 0) and its base at x = -0.6, y
                // = ±0.1625.
                vertices.Add(new Vector2(ModelWidth / 5, 0));
                vertices.Add(new Vector2(-ModelWidth / 2, ModelHeight / 2));
                vertices.Add(new Vector2(-ModelWidth / 2, -ModelHeight / 2));
                return vertices;
            }
        }

        Random pfRandom = new Random(828280);
        public const float XVelocity = 7.0f;
        TimeSpan lifetime = TimeSpan.FromSeconds(TOTAL_LIFE_TIME);
        float offset = 00f;
        const float TOTAL_LIFE_TIME = 5;
        bool handleCollision(Fixture pfFixture, Fixture fixture2, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            // Disabled contacts are ignored: there is no kill, and false is returned.
            if (!contact.Enabled)
                return false;

            if (fixture2.Body.UserData is Player)
            {
                var player = (fixture2.Body.UserData as Player);
                if (!player.IsPoweredUp)
                {
                    player.OnPlayerKilled(this);
                }
            }

            return true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            lifetime -= gameTime.ElapsedGameTime;
            // Amplitude 6, and four radians per second of remaining lifetime. At spawn with offset
            // 0, cos(5 × 4) ≈ 0.41, so the vertical velocity starts near 2.45.
            float yVelocity = (float)Math.Cos(lifetime.TotalSeconds * 4 + offset) * 6f;
            Body.LinearVelocity = new Vector2(Body.LinearVelocity.X, yVelocity + 0);

            if (lifetime.TotalSeconds <= 0)
            {
                IsActiveInPhysics = false;
                IsActiveInGame = false;
            }
        }
    }
}
