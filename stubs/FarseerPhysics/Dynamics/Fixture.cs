// Stand-in for Farseer Physics: a small replacement written for this project from its callers.
using System;
using System.Threading;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>Collision category bits. A fixture nobody filtered is in Cat1 and collides with All.</summary>
    [Flags]
    public enum Category
    {
        None = 0,
        Cat1 = 1 << 0,
        Cat2 = 1 << 1,
        Cat3 = 1 << 2,
        Cat4 = 1 << 3,
        Cat5 = 1 << 4,
        Cat6 = 1 << 5,
        Cat7 = 1 << 6,
        Cat8 = 1 << 7,
        Cat9 = 1 << 8,
        All = int.MaxValue,
    }

    /// <summary>
    /// Called when a fixture starts touching another; the handler's own fixture comes first.
    /// Returning false (or clearing contact.Enabled) cancels the physical response.
    /// </summary>
    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    /// <summary>
    /// Which fixtures a fixture meets: a pair collides only when each side's CollidesWith shares a
    /// bit with the other side's CollisionCategories.
    /// </summary>
    public class Filter
    {
        internal Filter()
        {
        }

        public Category CollisionCategories { get; set; } = Category.Cat1;

        public Category CollidesWith { get; set; } = Category.All;

        internal bool Accepts(Filter other)
        {
            return (CollidesWith & other.CollisionCategories) != 0
                && (other.CollidesWith & CollisionCategories) != 0;
        }
    }

    /// <summary>A shape attached to a body, with its surface and filter settings.</summary>
    public class Fixture
    {
        private static int lastId;

        /// <summary>A field, so callers may assign it with =, += and -=.</summary>
        public OnCollisionEventHandler OnCollision;

        // World-space geometry, refreshed lazily when the body's transform version changes.
        internal Vector2[] WorldVertices;
        internal Vector2[] WorldNormals;
        internal Vector2 WorldCenter;
        internal Vector2 AabbMin, AabbMax;
        private int geometryVersion = -1;

        /// <summary>Per face: true when a neighbouring static face covers it (set on static polygons).</summary>
        internal bool[] InternalFaces;

        internal Fixture(Body body, Shape shape)
        {
            Body = body;
            Shape = shape;
            Id = Interlocked.Increment(ref lastId);
            if (shape is PolygonShape polygon)
            {
                WorldVertices = new Vector2[polygon.LocalVertices.Length];
                WorldNormals = new Vector2[polygon.LocalVertices.Length];
            }
        }

        public Body Body { get; }

        public Shape Shape { get; }

        /// <summary>Sensors report contacts through OnCollision but are never pushed and never push.</summary>
        public bool IsSensor { get; set; }

        public float Friction { get; set; } = 0.2f;

        public float Restitution { get; set; }

        public Filter CollisionFilter { get; } = new Filter();

        /// <summary>Creation order; orders the two fixtures of a pair.</summary>
        internal int Id { get; }

        /// <summary>False once the fixture was destroyed.</summary>
        internal bool Attached { get; set; } = true;

        /// <summary>Attached to an enabled body that is still in the given world.</summary>
        internal bool IsLiveIn(World world)
        {
            return Attached && Body.World == world && Body.Enabled;
        }

        internal void UpdateGeometry()
        {
            if (geometryVersion == Body.Version)
            {
                return;
            }
            geometryVersion = Body.Version;

            float cos = MathF.Cos(Body.Rotation), sin = MathF.Sin(Body.Rotation);
            Vector2 origin = Body.Position;
            if (Shape is PolygonShape polygon)
            {
                AabbMin = new Vector2(float.MaxValue);
                AabbMax = new Vector2(float.MinValue);
                for (int i = 0; i < WorldVertices.Length; i++)
                {
                    Vector2 v = origin + MathUtils.Rotate(polygon.LocalVertices[i], cos, sin);
                    WorldVertices[i] = v;
                    WorldNormals[i] = MathUtils.Rotate(polygon.LocalNormals[i], cos, sin);
                    AabbMin = Vector2.Min(AabbMin, v);
                    AabbMax = Vector2.Max(AabbMax, v);
                }
                WorldCenter = origin + MathUtils.Rotate(polygon.Centroid, cos, sin);
            }
            else
            {
                WorldCenter = origin;
                AabbMin = origin - new Vector2(Shape.Radius);
                AabbMax = origin + new Vector2(Shape.Radius);
            }
        }
    }
}
