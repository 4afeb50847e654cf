/*
 * A horizontal projectile that freezes what it hits, or kills and damages it when fired by Ferni.
 * The constructor turns the body into a gravity-free sensor with a contact callback and a fixed
 * sideways velocity. handleCollision applies the hit to an Enemy or Boss found in the other body's
 * UserData, and Update retires the blast by distance. On every expiry IsExpired and IsActiveInGame
 * are set together.
 */
using System;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FreezeEverything.Actors.Enemies;
using FreezeEverything.Model;

namespace FreezeEverything.Actors.Projectiles
{
    class FreezeBlast: PhysicsModel
    {
        /// <summary>
        /// Defaults for non-Ferni owners: 10 units per second for at most 4 units, so about 0.4 s
        /// of flight before Update retires it. The constructor raises these to 40 and 1000 for
        /// Ferni.
        /// </summary>
        private float BLAST_SPEED = 10f;
        private float BLAST_DISTANCE = 4f;

        private static TimeSpan FreezeTime
        {
            get { return TimeSpan.FromSeconds(3); }
        }
        /// <summary>
        /// X at launch. DistanceTravelled compares only X against it, so vertical movement never
        /// counts toward the limit.
        /// </summary>
        private float startX = 0;
        public float DistanceTravelled { get { return Math.Abs(Position.X - startX); } }

        public FreezeBlast(World physicsWorld, Vector2 position, ActorDirection direction, PlayerType ownerType) :
            base(physicsWorld,position, 0.060f,0.5859375f,0)
        {
            startX = position.X;
            IsExpired = false;
            this.OwnerType = ownerType;

            if (OwnerType == PlayerType.Ferni)
            {
                BLAST_SPEED = 40f;
                BLAST_DISTANCE = 1000;
            }

            Body.IgnoreGravity = true;

            foreach (Fixture fix in Body.FixtureList)
            {
                //forget about collision resolution.
                fix.IsSensor = true;

                //and just give it contact callbacks
                fix.CollisionFilter.CollisionCategories = Category.Cat5;
                fix.CollisionFilter.CollidesWith = CoCats.CollidesWith(Category.Cat2);
                fix.OnCollision += new OnCollisionEventHandler(handleCollision);
            }

            // Left gives a negative X velocity and any other direction a positive one; Y stays 0,
            // and gravity is ignored, so the path is a straight line.
            Body.LinearVelocity = new Vector2(BLAST_SPEED * (direction == ActorDirection.Left ? -1 : 1), 0f);
        }

        private bool handleCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {

            if (!contact.Enabled)
            {
                return false;
            }

            // Stops one blast from landing a second hit after it has expired, for example when it
            // overlaps two enemies.
            if (IsExpired)
            {
                //already exploded.
                return false;
            }

            if (fixtureB.Body.UserData is Enemy)
            {
                Enemy enemy = fixtureB.Body.UserData as Enemy;
                if (OwnerType == PlayerType.Ferni)
                {
                    enemy.OnEnemyKilled(this);
                }
                else
                {
                    enemy.Freeze(OwnerType, FreezeTime);
                }
                IsExpired = true;
                IsActiveInGame = false;
            }
            else if (fixtureB.Body.UserData is Boss)
            {
                Boss boss = fixtureB.Body.UserData as Boss;
                // A Ferni blast damages a boss without expiring, so later contacts can damage it
                // again until Update retires the blast by distance. Against a plain Enemy it
                // expires.
                if (OwnerType == PlayerType.Ferni)
                {
                    boss.Damage(this);
                }
                else
                {
                    boss.Freeze(this, FreezeTime);
                    IsExpired = true;
                    IsActiveInGame = false;
                }
            }
            return false;
        }
        public bool IsExpired { get; set; }
        public PlayerType OwnerType { get; private set; }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Once past the limit the blast is marked expired and its velocity set to zero, so it
            // stops where it is.
            if (DistanceTravelled > BLAST_DISTANCE)
            {
                IsExpired = true;
                IsActiveInGame = false;
                Body.LinearVelocity = Vector2.Zero;
            }
        }
    }
}
