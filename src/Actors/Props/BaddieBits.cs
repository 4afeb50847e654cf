/*
 * Defines a short-lived physics prop whose polygon outline is picked from seven numbered types,
 * with types 5 and 6 sharing one outline, all scaled by ModelScale. The vertex helper is static
 * because it runs inside the base constructor call, before the body exists. The constructor then
 * raises mass for some types and sets restitution, friction and collision filtering on every
 * fixture. Update adds elapsed game time and clears IsActiveInGame once the total passes
 * MaxLifeTime.
 */
using System;
using FarseerPhysics.Dynamics;
using FreezeEverything.Model;
using Microsoft.Xna.Framework;

namespace FreezeEverything.Actors.Props
{
    class BaddieBits : PhysicsModel
    {
        /// <summary>
        /// Multiplies every vertex; for example (.15, .15) becomes (.285, .285).
        /// </summary>
        public const float ModelScale = 1.9f;
        public static readonly TimeSpan MaxLifeTime = TimeSpan.FromSeconds(5);
        private TimeSpan lifeTime = TimeSpan.Zero;
        public TimeSpan LifeTime
        {
            get { return lifeTime; }
        }

        /// <summary>
        /// Starts at -1, but a constructed instance always holds 1 to 7, because any other type
        /// throws before the constructor body runs.
        /// </summary>
        private int bitsType = -1;
        public int BitsType
        {
            get { return bitsType; }
            private set { bitsType = value; }
        }

        /// <summary>
        /// Builds a new vertex list on each call. Points are listed counter-clockwise, for example
        /// case 1 runs leftward across the top from (.15, .15). Any type outside 1 to 7 throws
        /// ArgumentException, which aborts construction because this runs in the base initializer.
        /// </summary>
        private static FarseerPhysics.Common.Vertices GetBaddieBitsVertices(int baddieBitsType)
        {
            FarseerPhysics.Common.Vertices actorVertices;
            switch (baddieBitsType)
            {
                case 1:
                    actorVertices = new FarseerPhysics.Common.Vertices();
                    actorVertices.Add(new Vector2(.15f, .15f) * ModelScale);
                    actorVertices.Add(new Vector2(.0f, .17f) * ModelScale);
                    actorVertices.Add(new Vector2(-.15f, .15f) * ModelScale);
                    actorVertices.Add(new Vector2(-.2f, -.12f) * ModelScale);
                    actorVertices.Add(new Vector2(-.1f, -.25f) * ModelScale);
                    actorVertices.Add(new Vector2(.12f, -.15f) * ModelScale);
                    actorVertices.Add(new Vector2(.2f, .0f) * ModelScale);
                    break;
                case 2:
                    actorVertices = new FarseerPhysics.Common.Vertices();
                    actorVertices.Add(new Vector2(.1f, .1f) * ModelScale);
                    actorVertices.Add(new Vector2(-.1f, .0f) * ModelScale);
                    actorVertices.Add(new Vector2(.0f, -.1f) * ModelScale);
                    break;
                case 3:
                    actorVertices = new FarseerPhysics.Common.Vertices();
                    actorVertices.Add(new Vector2(.0f, .12f) * ModelScale);
                    actorVertices.Add(new Vector2(-.03f, -.12f) * ModelScale);
                    actorVertices.Add(new Vector2(.03f, -.12f) * ModelScale);
                    break;
                case 4:
                    actorVertices = new FarseerPhysics.Common.Vertices();
                    actorVertices.Add(new Vector2(.1f, .35f) * ModelScale);
                    actorVertices.Add(new Vector2(-.1f, -.1f) * ModelScale);
                    actorVertices.Add(new Vector2(.03f, -.4f) * ModelScale);
                    break;
                case 5:
                // Types 5 and 6 fall through to the same outline, so they differ only in BitsType.
                case 6:
                    actorVertices = new FarseerPhysics.Common.Vertices();
                    actorVertices.Add(new Vector2(.05f, .1f) * ModelScale);
                    actorVertices.Add(new Vector2(-.04f, .05f) * ModelScale);
                    actorVertices.Add(new Vector2(-.04f, -.12f) * ModelScale);
                    actorVertices.Add(new Vector2(.06f, -.05f) * ModelScale);
                    break;
                case 7:
                    actorVertices = new FarseerPhysics.Common.Vertices();
                    actorVertices.Add(new Vector2(.18f, .02f) * ModelScale);
                    actorVertices.Add(new Vector2(.0f, .1f) * ModelScale);
                    actorVertices.Add(new Vector2(-.15f, -.13f) * ModelScale);
                    break;
                    
                default:
                    throw new ArgumentException("Baddie bits type must be an int 1 - 7.");
            }
            return actorVertices;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public BaddieBits(World physicsWorld, Vector2 position, int baddieBitsType)
            : base(physicsWorld, position, GetBaddieBitsVertices(baddieBitsType), 2)
        {
            BitsType = baddieBitsType;

            // Types 2, 3, 5, 6 and 7 get triple the mass the base set up from the shape. Types 1
            // and 4 keep it unchanged.
            if (baddieBitsType > 1 && baddieBitsType != 4)
            {
                Body.Mass *= 3;
            }

            foreach (Fixture f in Body.FixtureList)
            {
                f.Restitution = 0.4f;
                f.Friction = 0.5f;
                // Category 7 marks loose props. Including 7 in CollidesWith lets pieces hit each
                // other as well as categories 3 and 8.
                f.CollisionFilter.CollisionCategories = Category.Cat7;
                f.CollisionFilter.CollidesWith = CoCats.CollidesWith(new Category[] { Category.Cat3, Category.Cat8, Category.Cat7 });
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Uses a strict comparison, so the piece deactivates on the first update where the
            // running total exceeds five seconds, not at exactly five.
            lifeTime += gameTime.ElapsedGameTime;
            if (lifeTime > MaxLifeTime)
            {
                IsActiveInGame = false;
            }
        }
    }
}
