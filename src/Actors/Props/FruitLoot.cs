/*
 * Physics body for a piece of fruit dropped as loot: a 0.4 by 0.4 square that bounces on scenery
 * tiles. The first time a player touches it, it deactivates itself and reports its points through
 * GivePoints. Each instance picks a random FruitType when built and leaves the game after five
 * seconds of life. The static constructor builds the shared square outline once, before the first
 * instance constructor passes it to the base.
 */
using System;
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Common;
using FreezeEverything.Actors.Enemies;
namespace FreezeEverything.Actors.Props
{
    class FruitLoot : PhysicsModel
    {
        public const float ModelWidth = 0.4f;
        public const float ModelHeight = 0.4f;
        public const Int32 PointValue = 100;

        /// <summary>
        /// One generator is shared by all fruit and is used to pick FruitType.
        /// </summary>
        private static Random rand = new Random();
        private static readonly Vertices FruitLootVertices;

        private TimeSpan lifeTime = TimeSpan.Zero;

        public FruitType FruitType { get; set; }
        public PlayerType PlayerType { get; set; }

        public FruitLoot(World physicsWorld, Vector2 position, PlayerType playerType)
            : base(physicsWorld, position, FruitLootVertices, 1f)
        {
            // Next(1, 7) excludes its upper bound, so the type is one of 1 through 6.
            this.FruitType = (FruitType)rand.Next(1, 7);
            this.PlayerType = playerType;

            foreach(Fixture fixture in this.Body.FixtureList)
            {
                fixture.Restitution = 0.2f;
                // Fruit sits in the Interactive category and only collides with scenery, players
                // and ice cubes.
                fixture.CollisionFilter.CollisionCategories = CoCats.Interactive;
                fixture.CollisionFilter.CollidesWith = CoCats.CollidesWith(
                                                            CoCats.Scenery,
                                                            CoCats.Player,
                                                            CoCats.IceCube);

                fixture.OnCollision += this.handleCollision;


            }
        }

        #region Collisions

        private bool handleCollision(Fixture fruitFixture, Fixture other, Contact contact)
        {
            // In Farseer, returning false cancels the contact, so a disabled contact or an already
            // collected fruit has no physical response.
            if (!contact.Enabled)
            {
                return false;
            }

            if (!this.IsActiveInGame)
            {
                return false;
            }

            Body otherBody = other.Body;
            // The fruit is collected only once, because the IsActiveInGame check above rejects
            // every later contact. The player gets no physical response from the touch.
            if (otherBody.UserData is Player)
            {
                IsActiveInGame = false;
                IsActiveInPhysics = false;

                if (GivePoints != null)
                {
                    GivePoints(this.Position, PointValue);
                }
            }
            else if (otherBody.UserData is Tile)
            {
                // Only tiles give a solid collision; anything else, including players and ice
                // cubes, falls through to false.
                return true;
            }

            return false;
        }

        #endregion

        #region game loop

        public override void Update(GameTime gameTime)
        {
 	        base.Update(gameTime);
            
            // Lifetime builds up from game time, and once it passes 5 seconds the fruit leaves the
            // game whether or not it was collected.
            this.lifeTime += gameTime.ElapsedGameTime;
            if (lifeTime.TotalSeconds > 5)
            {
                this.IsActiveInGame = false;
            }
        }

        #endregion

        static FruitLoot()
        {
            // The square is centred on the body origin with half-size 0.2, which matches
            // ModelWidth and ModelHeight.
            Vertices vertices = new Vertices();
            vertices.Add(new Vector2(0.2f, 0.2f));
            vertices.Add(new Vector2(-0.2f, 0.2f));
            vertices.Add(new Vector2(-0.2f, -0.2f));
            vertices.Add(new Vector2(0.2f, -0.2f));
            FruitLootVertices = vertices;
        }
    }
}
