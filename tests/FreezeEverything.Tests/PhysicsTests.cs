/*
 * Builds a bare Farseer world with gravity of 20 units per second squared toward negative Y and a
 * floor of twenty BlockA tiles. Each test puts single game objects into that world and steps the
 * world and the objects together at 60 frames per second, without the running game or its screens.
 * The class is not in the "game" collection, and xUnit creates a new instance for each test, so
 * each test gets its own world.
 */
using System.Linq;
using FarseerPhysics.Dynamics;
using FreezeEverything.Actors;
using FreezeEverything.Actors.Projectiles;
using FreezeEverything.Game;
using FreezeEverything.View.Level;
using Microsoft.Xna.Framework;
using Xunit;

namespace FreezeEverything.Tests
{
    /// <summary>
    /// The game's own objects in a physics world with the level's gravity.
    /// </summary>
    public class PhysicsTests
    {
        readonly World world = new World(new Vector2(0, -20));
        /// <summary>
        /// A fixed one-frame GameTime of 1/60 s handed to every Update. Its total time stays at
        /// zero.
        /// </summary>
        readonly GameTime frame = new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromTicks(System.TimeSpan.TicksPerSecond / 60));

        public PhysicsTests()
        {
            // Sets the static controller and game progress that the screens normally set, before
            // any actor is created.
            LoadingScreen.CurrentController = PlayerIndex.One;
            GameplayScreen.CurrentGameProgress = new GameProgress(3, PlayerType.Esko);
            // Row 14 becomes a floor from x = 0 to 19. The resting test finds its top at about
            // 0.75.
            for (int x = 0; x < 20; x++)
                new Tile(world, TileType.BlockA, x, 14, 15);
        }

        /// <summary>
        /// Steps the world first and then updates the listed models, once per 1/60 s. Bodies not
        /// listed still move in the world but get no Update.
        /// </summary>
        void Run(double seconds, params Model.IModelable[] models)
        {
            for (double t = 0; t < seconds; t += 1 / 60.0)
            {
                world.Step(1 / 60f);
                foreach (Model.IModelable model in models)
                    model.Update(frame);
            }
        }

        [Fact]
        public void PlayerComesToRestOnTheFloorWithZeroVelocity()
        {
            // Dropped from 3 units up, after two seconds the player must lie still with its bottom
            // on the floor, at about 0.75.
            Player player = new Player(world, new Vector2(3.5f, 3), PlayerType.Esko, PlayerIndex.One);
            Run(2, player);
            Assert.Equal(Vector2.Zero, player.Body.LinearVelocity);
            Assert.InRange(player.Bounds.Bottom, 0.74f, 0.76f);
        }

        [Fact]
        public void WallStopsAWalkingEnemyWhichTurnsBack()
        {
            // Two tiles stacked in column 10, on rows 13 and 12, form a wall.
            new Tile(world, TileType.BlockA, 10, 13, 15);
            new Tile(world, TileType.BlockA, 10, 12, 15);
            Enemy enemy = new Enemy(world, new Vector2(8.5f, 1.4f), EnemyType.MonsterA, 1f);
            enemy.SetLevelType(LevelType.GreenLevel);
            float farthest = 0;
            // Over 600 frames, ten seconds, the enemy starting at x = 8.5 must get no farther than
            // 9 to 10, stopped by the wall. It must end more than a unit back from there, having
            // turned.
            for (int i = 0; i < 600; i++)
            {
                Run(1 / 60.0, enemy);
                farthest = System.Math.Max(farthest, enemy.Position.X);
            }
            Assert.InRange(farthest, 9f, 10f);
            Assert.True(enemy.Position.X < farthest - 1);
        }

        [Fact]
        public void PlatformLetsAJumpThroughFromBelowAndHoldsALanding()
        {
            // A platform tile in column 3, row 11. The player settles on the floor for 0.5 s, is
            // launched up at 10 units per second, passes up through the platform and must end
            // standing on it with its bottom near 3.
            Tile platform = new Tile(world, TileType.Platform, 3, 11, 15);
            Player player = new Player(world, new Vector2(3.5f, 1.35f), PlayerType.Esko, PlayerIndex.One);
            Run(0.5, player);
            player.Body.LinearVelocity = new Vector2(0, 10);
            Run(2, player);
            Assert.InRange(player.Bounds.Bottom, 2.95f, 3.05f);
            Assert.Equal(Vector2.Zero, player.Body.LinearVelocity);
        }

        [Fact]
        public void GemSensorIsTakenByAPlayerOnlyAndPushesNobody()
        {
            // An enemy on the gem's spot for 0.2 s leaves the gem active, so enemies do not take
            // it.
            Gem gem = new Gem(world, new Vector2(8.5f, 1.2f), GemType.Normal);
            Enemy enemy = new Enemy(world, new Vector2(8.5f, 1.4f), EnemyType.MonsterA, 1f);
            enemy.SetLevelType(LevelType.GreenLevel);
            Run(0.2, gem);
            Assert.True(gem.IsActiveInGame);

            // With the enemy's body removed, a player placed 0.2 units left of the gem takes it
            // within 0.1 s. Its X is unchanged to two decimals, so the sensor did not push it.
            world.RemoveBody(enemy.Body);
            Player player = new Player(world, new Vector2(8.3f, 1.35f), PlayerType.Esko, PlayerIndex.One);
            Run(0.1, gem);
            Assert.False(gem.IsActiveInGame);
            Assert.Equal(8.3f, player.Position.X, 2);
        }

        [Fact]
        public void CircleMeetsARectangleThatHoldsItsCentreOrComesWithinItsRadius()
        {
            Rectangle rectangle = new Rectangle(0, 0, 10, 10);
            // Centre inside the rectangle: the circle meets it. Centre 0.5 past the right edge
            // with radius 1: it still meets it. Centre 2 past the edge with radius 1: it does not.
            Assert.True(new Circle(new Vector2(5, 5), 1).Intersects(rectangle));
            Assert.True(new Circle(new Vector2(10.5f, 5), 1).Intersects(rectangle));
            Assert.False(new Circle(new Vector2(12, 5), 1).Intersects(rectangle));
        }

        [Fact]
        public void SmallFireballDiesWhereItLands()
        {
            // Launched from x = 5.5 at MiniFireBall.XVelocity and 3 units per second upward, the
            // fireball must land and leave the physics between x = 6 and 12.
            MiniFireBall fireball = new MiniFireBall(world, new Vector2(5.5f, 3), ActorDirection.Right);
            fireball.Body.LinearVelocity = new Vector2(MiniFireBall.XVelocity, 3);
            Run(4, fireball);
            Assert.False(fireball.IsActiveInPhysics);
            Assert.InRange(fireball.Position.X, 6f, 12f);
        }
    }
}
