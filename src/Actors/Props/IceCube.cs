/*
 * Defines a short-lived ice physics prop with five polygon outlines, each scaled by ModelScale and
 * by a per-instance cubeScale. The static vertex helper runs inside the base constructor call and
 * reverses the listed points before returning them. The fourth base argument is 2 divided by the
 * scale, so larger cubes pass a smaller value. The constructor records the type and scale and sets
 * restitution, friction and collision filtering on each fixture. Update deactivates the cube once
 * its accumulated game time exceeds MaxLifeTime.
 */
using System;
using FarseerPhysics.Dynamics;
using FreezeEverything.Model;
using Microsoft.Xna.Framework;

namespace FreezeEverything.Actors.Props
{
    class IceCube : PhysicsModel
    {
        private static Random rand = new Random();
        public const float ModelScale = .25f;
        /// <summary>
        /// Combines with ModelScale in every vertex. For example, scale 2 gives an effective factor
        /// of .5, so (.4, .7) becomes (.2, .35).
        /// </summary>
        private float cubeScale;
        public float CubeScale
        {
            get { return cubeScale; }
            private set { cubeScale = value; }
        }

        public static readonly TimeSpan MaxLifeTime = TimeSpan.FromSeconds(5);
        private TimeSpan lifeTime = TimeSpan.Zero;
        public TimeSpan LifeTime
        {
            get { return lifeTime; }
        }

        private int iceType = -1;
        public int IceType
        {
            get { return iceType; }
            private set { iceType = value; }
        }

        /// <summary>
        /// Returns a fresh list per call. Each point is multiplied by both ModelScale and
        /// icecubeScale, so the outline grows linearly with the scale while keeping its shape.
        /// </summary>
        private static FarseerPhysics.Common.Vertices GetIceCubeVertices(int iceCubeType, float icecubeScale)
        {
            FarseerPhysics.Common.Vertices actorVertices;
            // Only 1 to 5 are accepted. Any other value throws ArgumentException from within the
            // base initializer, so no cube is created.
            switch (iceCubeType)
            {
                case 1:
                    actorVertices = new FarseerPhysics.Common.Vertices();
                    actorVertices.Add(new Vector2(.4f, .7f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.6f, .3f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.6f, -.7f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.5f, -1f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.5f, -1f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.7f, 0f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.5f, .5f) * ModelScale * icecubeScale);
                    break;
                case 2:
                    actorVertices = new FarseerPhysics.Common.Vertices();
                    actorVertices.Add(new Vector2(.5f, .2f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.8f, -.6f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.6f, -1f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.6f, -1f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.7f, -.6f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.7f, .2f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.1f, .4f) * ModelScale * icecubeScale);
                    break;
                case 3:
                    actorVertices = new FarseerPhysics.Common.Vertices();
                    actorVertices.Add(new Vector2(.4f, .4f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.6f, .2f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.6f, -.3f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.6f, -.3f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.8f, 0f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.6f, .4f) * ModelScale * icecubeScale);
                    break;
                case 4:
                    actorVertices = new FarseerPhysics.Common.Vertices();
                    actorVertices.Add(new Vector2(.0f, .8f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.7f, .3f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.8f, -.8f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.6f, -1f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.5f, -1f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.6f, -.8f) * ModelScale * icecubeScale);
                    break;
                case 5:
                    actorVertices = new FarseerPhysics.Common.Vertices();
                    actorVertices.Add(new Vector2(.1f, .5f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.7f, -.5f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(.7f, -1f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.4f, -1f) * ModelScale * icecubeScale);
                    actorVertices.Add(new Vector2(-.3f, .5f) * ModelScale * icecubeScale);
                    break;
                default:
                    throw new ArgumentException("Ice cube type must be an int 1 - 5.");
            }
            // The outlines are written clockwise; case 1 goes from (.4, .7) down the right side to
            // (.5, -1). Reversing them gives the counter-clockwise order that Farseer polygons
            // use, which matches BaddieBits' outlines that are already counter-clockwise.
            actorVertices.Reverse();
            return actorVertices;
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public IceCube(World physicsWorld, Vector2 position, int iceCubeType, float cubeScale)
            : base(physicsWorld, position, GetIceCubeVertices(iceCubeType, cubeScale), 2 / cubeScale)
        {
            // The base initializer above received 2 / cubeScale. Scale 1 passes 2, the same value
            // BaddieBits uses. Scale 2 passes 1, and scale .5 passes 4.
            IceType = iceCubeType;
            CubeScale = cubeScale;

            foreach (Fixture f in Body.FixtureList)
            {
                // Less bounce and less friction than BaddieBits' 0.4 and 0.5, so cubes settle
                // sooner and slide more.
                f.Restitution = 0.2f;
                f.Friction = 0.1f;
                // Uses the same category and mask as BaddieBits, so ice cubes and baddie pieces
                // collide with each other as well as with categories 3 and 8.
                f.CollisionFilter.CollisionCategories = Category.Cat7;
                f.CollisionFilter.CollidesWith = CoCats.CollidesWith(new Category[] { Category.Cat3, Category.Cat8, Category.Cat7 });
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The strict comparison means deactivation happens on the first update past five
            // seconds of accumulated game time.
            lifeTime += gameTime.ElapsedGameTime;
            if (lifeTime > MaxLifeTime)
            {
                IsActiveInGame = false;
            }
        }
    }
}
