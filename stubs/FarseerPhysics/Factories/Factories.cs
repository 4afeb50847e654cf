// Stand-in for Farseer Physics: a small replacement written for this project from its callers.
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        /// <summary>Creates a static body at a world position and adds it to the world.</summary>
        public static Body CreateBody(World world, Vector2 position)
        {
            return new Body(world, position);
        }
    }

    public static class FixtureFactory
    {
        public static Fixture CreatePolygon(Vertices vertices, float density, Body body)
        {
            return body.CreateFixture(new PolygonShape(vertices, density));
        }

        /// <summary>A box of full width and height, centred on the body-local offset.</summary>
        public static Fixture CreateRectangle(float width, float height, float density, Vector2 offset, Body body)
        {
            Vertices vertices = PolygonTools.CreateRectangle(width / 2f, height / 2f);
            for (int i = 0; i < vertices.Count; i++)
            {
                vertices[i] += offset;
            }
            return body.CreateFixture(new PolygonShape(vertices, density));
        }
    }
}
