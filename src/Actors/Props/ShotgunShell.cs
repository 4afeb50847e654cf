/*
 * A small bouncy physics prop: a 0.25 by 0.08 rectangle body that collides only with tile
 * categories and marks itself inactive after about five seconds of game time.
 */
using System;
using Microsoft.Xna.Framework;
using FreezeEverything.Model;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

namespace FreezeEverything.Actors.Props
{
    class ShotgunShell : PhysicsModel
    {
        public const float ModelWidth = 0.25f, ModelHeight = 0.08f;
        private TimeSpan lifeTime = TimeSpan.Zero;

        /// <summary>
        /// Built once by the static constructor and shared by every shell; the four corners sit at
        /// ±0.125 by ±0.04 around the body origin.
        /// </summary>
        private static readonly Vertices ShotgunShellVertices;

        static ShotgunShell()
        {
            Vertices v = new Vertices();
            v.Add(new Vector2(ModelWidth / 2f, ModelHeight / 2f));
            v.Add(new Vector2(-ModelWidth / 2f, ModelHeight / 2f));
            v.Add(new Vector2(-ModelWidth / 2f, -ModelHeight / 2f));
            v.Add(new Vector2(ModelWidth / 2f, -ModelHeight / 2f));

            ShotgunShellVertices = v;
        }

        public ShotgunShell(World physicsWorld, Vector2 position)
            : base(physicsWorld, position, ShotgunShellVertices, 7f)
        {

            foreach (Fixture fix in Body.FixtureList)
            {
                fix.Restitution = 0.4f; // Set it a little bouncy.
                fix.CollisionFilter.CollisionCategories = Category.Cat4;
                // Cat3 and Cat8 are the categories Tile gives to blocks and platforms, so shells
                // rest on tiles and on nothing else.
                fix.CollisionFilter.CollidesWith = CoCats.CollidesWith(Category.Cat3, Category.Cat8);
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Each frame's elapsed game time is added to the running total, and the flag flips on
            // the first frame past five seconds.
            if ((lifeTime += gameTime.ElapsedGameTime).TotalSeconds > 5)
                this.IsActiveInGame = false;
        }
    }
}
