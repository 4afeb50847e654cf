/*
 * Builds one static level tile: it converts the tile's grid cell to a world position, picks a
 * collision style from the tile's type and attaches a matching fixture. Blocks get a full solid
 * rectangle, while platforms get a thin strip along the top edge. HandleCollision filters the
 * platform's contacts so a player can jump up through it and land on it from above. Every tile
 * fixture goes in Cat3 or Cat8, with a mask built from all categories except those two.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FreezeEverything.Actors;
using FreezeEverything.Model;
using FreezeEverything.View.Level;
using FreezeEverything.Game;
using FarseerPhysics.Dynamics.Contacts;

namespace FreezeEverything
{
    /// <summary>
    /// This internal class holds a single tile, including both
    /// data and physics.
    /// </summary>
    internal class Tile : Model.PhysicsModel
    {
        public const float ModelWidth = 1f;
        public const float ModelHeight = 0.75f; // Height of the hit area of the tiles.
        private int originalXColumn;
        private int originalYColumn;

        private Fixture tileFixture;

        private float topPosition; // The Y position above which this platform can be jumped from.

        /// <summary>
        /// Constructs a new tile.
        /// </summary>
        public Tile(FarseerPhysics.Dynamics.World physicsWorld, TileType tileType, int xPosition, int yPosition, int yDimensionLength)
            : base(physicsWorld, GetWorldPositionFromLevelPosition(xPosition, yPosition, yDimensionLength))
        {
            this.Type = tileType;
            this.originalXColumn = xPosition;
            this.originalYColumn = yPosition;

            this.Body.BodyType = BodyType.Static;

            // Reading Collision throws for tile types other than Platform, BlockA and BlockB, so
            // such tiles fail here.
            if (this.Collision == TileCollision.Impassable)
            {
                Vector2 hitAreaOffset = Vector2.Zero;

                tileFixture = FixtureFactory.CreateRectangle(ModelWidth, ModelHeight, 1f, hitAreaOffset, this.Body);

                this.updateSize();
            }
            else if (Collision == TileCollision.Platform)
            {
                float platformHeight = 0.075f;

                Vector2 hitAreaOffset = new Vector2(0, (ModelHeight / 2f) - platformHeight);

                // The strip is 0.15 high and centred 0.3 above the tile centre, so it spans 0.225
                // to 0.375 and its top meets the tile's top edge at ModelHeight / 2.
                tileFixture = FixtureFactory.CreateRectangle(ModelWidth, platformHeight * 2, 1f, hitAreaOffset, this.Body);

                this.updateSize();

                this.topPosition = this.Bounds.Top + 0.1f;

                // Only platforms get this filter; blocks always collide.
                tileFixture.OnCollision += HandleCollision;

            }
            else
            {
                this.lastKnownSize = Model.Size.Zero;
                throw new NotImplementedException();
            }

            
            foreach (Fixture fix in this.Body.FixtureList)
            {
                // Blocks go in Cat3 and platforms in Cat8, the two categories ShotgunShell
                // collides with.
                fix.CollisionFilter.CollisionCategories = Collision == TileCollision.Platform 
                    ? Category.Cat8 : Category.Cat3;
                fix.CollisionFilter.CollidesWith = CoCats.Except(Category.All
                    , Category.Cat3, Category.Cat8);
            }
        }

        public static Vector2 GetWorldPositionFromLevelPosition(int xPosition, int yPosition, int yDimensionLength)
        {
            //calculate positions
            float row = yDimensionLength - yPosition;

            float xOffset = ModelWidth / 2f;
            float yOffset = ModelHeight / 2f;

            // Level rows count down from the top while world Y grows upward; e.g. column 2, row 0
            // of a 10-row level gives (2.5, 7.125), and row 9 gives Y 0.375, each being the cell's
            // centre.
            Vector2 position = new Vector2((float)xPosition + xOffset, ((row * (ModelHeight))) - yOffset);

            return position;
        }

        public LevelType LevelType { get; set; }

        /// <summary>
        /// The type of this tile.
        /// </summary>
        public TileType Type { get; private set; }

        /// <summary>
        /// How does this tile collide with other bodies?
        /// </summary>
        public TileCollision Collision
        {
            get
            {
                switch (Type)
                {
                    case TileType.Platform:
                        return TileCollision.Platform;
                    case TileType.BlockA:
                    case TileType.BlockB:
                        return TileCollision.Impassable;
                    default:
                        throw new NotImplementedException();
                }
            }
        }

        public bool HandleCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
        {
            // A contact that is already disabled stays cancelled.
            if (!contact.Enabled) // this collision has been cancelled.
                return false;

            // Only the other fixture's body is checked, and only players are filtered; shells and
            // other bodies always land on platforms.
            if (fixtureB.Body.UserData is Player)
            {
                // make sure player is above platform
                Player p = (fixtureB.Body.UserData as Player);
                // Positive Y velocity is upward in this world, so a rising player passes through;
                // a player whose bottom is more than 0.1 below the platform top also passes, so
                // only one arriving from above is held.
                if (p.Body.LinearVelocity.Y > 0 || // End condition when jumping upward
                    p.Bounds.Bottom < this.Bounds.Top - 0.1) // End condition when below the platform top
                {
                    return false; // cancel collision
                }
            }

            return true;
        }
    }
}
