/*
 * Models a thrown or spawned ice block as a five-sided physics body in collision category 9 that
 * collides with categories 1, 2, 3, 8 and 9. A collision while the block moves faster than 10
 * units per second cracks it and takes it out of both the game and physics. Otherwise it leaves
 * the game once it has existed for more than MaxLifeTime of game time, and IceBlockSprite uses
 * that to fade it out.
 */
using System;
using FreezeEverything.Model;
using FreezeEverything.Actors.Enemies;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;
using FreezeEverything.Game;

namespace FreezeEverything.Actors.Props
{
    class IceBlock : PhysicsModel
    {
        private bool isCracked;
        private TimeSpan lifeTime = TimeSpan.Zero;
        public static readonly TimeSpan MaxLifeTime = TimeSpan.FromSeconds(5);
        private const Single iceBlockWidth = 1.35f;
        public const Single ModelWidth = 0.35f; // X
        public const Single ModelHeight = 1.171875f; // Y
        private const Single Density = 250f;
        static Random rand = new Random();
        public bool IsCracked
        {
            get
            {
                return isCracked;
            }
            private set
            {
                isCracked = value;
            }
        }
        
        /// <summary>
        /// The polygon spans ±0.4725 at its widest and ±0.5859 vertically, so its height is
        /// 1.171875, matching ModelHeight.
        /// </summary>
        private static readonly Vertices IceBlockVertices = new Vertices()
        {
            new Vector2(0.39375f, 0.585937488f),
            new Vector2(-0.39375f, 0.585937488f),
            new Vector2(-0.472500014f, -0.558035731f),
            new Vector2(0f, -0.585937488f),
            new Vector2(0.472500014f, -0.558035731f),
        };

        public TimeSpan LifeTime
        {
            get
            {
                return lifeTime; 
            }
        }

        public IceBlock(World physicsWorld, Vector2 position)
            : base(physicsWorld, position, IceBlockVertices, Density)
        {
            foreach (var fix in this.Body.FixtureList)
            {
                fix.Restitution = 0.2f;
                fix.Friction = 0.1f;
                fix.CollisionFilter.CollisionCategories = Category.Cat9;
                fix.CollisionFilter.CollidesWith = CoCats.CollidesWith(Category.Cat3, Category.Cat8, Category.Cat9, Category.Cat1, Category.Cat2);
                fix.OnCollision += handleCollision;
            }
        }

        /// <summary>
        /// Returning false for a disabled contact ignores it; every enabled contact is kept,
        /// cracked or not.
        /// </summary>
        private bool handleCollision(Fixture iceBlockFixture, Fixture other, Contact contact)
        {
            if (!contact.Enabled)
            {
                return false;
            }

            // Squared speed is compared with 100, i.e. speed above 10: a velocity of (8, 7) gives
            // 64 + 49 = 113 and cracks. Only this block's own velocity is used.
            if (base.Body.LinearVelocity.LengthSquared() > 100)
            {
                this.IsCracked = true;
                this.IsActiveInGame = false;
                this.IsActiveInPhysics = false;
            }
            return true;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Lifetime grows by each frame's elapsed game time; once past 5 seconds the block
            // leaves the game but stays in physics.
            lifeTime += gameTime.ElapsedGameTime;
            if(lifeTime > MaxLifeTime)
                IsActiveInGame = false;
        }
    }
}
