/*
 * A diamond-shaped fire projectile that sets players ablaze on contact and shuts itself off after
 * a fixed lifetime. The constructor makes every fixture a gravity-free sensor wired to
 * handleCollision. Update counts down the lifetime and deactivates the model in both physics and
 * game once it runs out. It then runs any OnUpdate callback the owner attached.
 */
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace FreezeEverything.Actors.Projectiles
{
    class BigFireBall : PhysicsModel
    {
        /// <summary>
        /// Optional per-frame hook that runs at the end of each Update, after the lifetime check,
        /// so it still runs on the frame the ball expires.
        /// </summary>
        public System.Action<GameTime> OnUpdate = null;

        #region Constants
        /// <summary>
        /// Visual width of the big fire ball.
        /// </summary>
        public const float ModelWidth = 0.325f;
        /// <summary>
        /// Visual height of the big fire ball.
        /// </summary>
        public const float ModelHeight = 1.2f;
        /// <summary>
        /// Dragon fury is heavy.
        /// </summary>
        private const float Density = 8f;
        public const float XVelocity = 14.5f;
        #endregion

        #region Fields
        private Random mfbRandom = new Random(828280);


        private TimeSpan lifetime = TimeSpan.FromSeconds(5);
        #endregion

        #region Properties
        /// <summary>
        /// Builds a new four-point rhombus on each call, with its points on the axes at half width
        /// and half height: (0.1625, 0), (0, 0.6), (-0.1625, 0) and (0, -0.6).
        /// </summary>
        static private Vertices MfbVertices
        {
            get
            {
                Vertices verList = new Vertices();
                verList.Add(new Vector2(ModelWidth / 2f, 0));
                verList.Add(new Vector2(0, ModelHeight / 2f));
                verList.Add(new Vector2(-ModelWidth / 2f, 0));
                verList.Add(new Vector2(0, -ModelHeight / 2f));

                return verList;
            }
        }

        public TimeSpan StunTime
        {
            get
            {
                return TimeSpan.FromMilliseconds(2500);
            }
        }

        #endregion

        public BigFireBall(World physicsWorld, Vector2 position)
            : base(physicsWorld, position, MfbVertices, Density)
        {
            // As a sensor the ball reports overlaps but never pushes bodies. Its filter puts it in
            // Cat6 and lets it meet the categories CoCats builds from Cat1 and Cat5.
            Body.FixtureList.ForEach(fx =>
            {
                fx.IsSensor = true;
                fx.CollisionFilter.CollisionCategories = Category.Cat6;
                fx.CollisionFilter.CollidesWith = CoCats.CollidesWith(Category.Cat1, Category.Cat5);
                fx.OnCollision += handleCollision;
            });
            Body.IgnoreGravity = true;
        }

        private bool handleCollision(Fixture mfbFixture, Fixture fixture2, Contact contact)
        {
            // A contact that is already disabled stays disabled, and no burn is applied.
            if (!contact.Enabled)
            {
                return false;
            }

            if (fixture2.Body.UserData is Player)
            {
                Player player = fixture2.Body.UserData as Player;
                // StunTime is 2500 ms, so Ablaze receives 2.5 seconds.
                player.Ablaze((float)StunTime.TotalSeconds);
            }

            return true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Counts down from 5 seconds by each frame's elapsed time; at 60 frames per second it
            // reaches zero after about 300 frames.
            lifetime -= gameTime.ElapsedGameTime;

            if (lifetime.TotalSeconds <= 0)
            {
                IsActiveInPhysics = false;
                IsActiveInGame = false;
            }

            if(OnUpdate != null)
            {
                OnUpdate(gameTime);
            }

        }

    }
}
