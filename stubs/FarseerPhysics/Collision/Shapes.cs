// Stand-in for Farseer Physics: a small replacement written for this project from its callers.
using System;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision.Shapes
{
    public enum ShapeType
    {
        Circle,
        Polygon,
    }

    /// <summary>
    /// Collision geometry in body-local coordinates with a density. Shapes never change after
    /// construction, so one shape may back several fixtures.
    /// </summary>
    public abstract class Shape
    {
        internal Shape(ShapeType type, float radius, float density)
        {
            ShapeType = type;
            Radius = radius;
            Density = density;
        }

        public ShapeType ShapeType { get; }

        /// <summary>The circle radius; 0 for polygons.</summary>
        public float Radius { get; }

        internal float Density { get; }

        /// <summary>Density × area.</summary>
        internal float Mass { get; private protected set; }

        /// <summary>Centre of mass in body-local coordinates.</summary>
        internal Vector2 Centroid { get; private protected set; }

        /// <summary>Rotational inertia about the body origin (not about the centroid).</summary>
        internal float InertiaAtOrigin { get; private protected set; }
    }

    /// <summary>A convex polygon. Either winding is accepted; it is stored counter-clockwise.</summary>
    public class PolygonShape : Shape
    {
        internal readonly Vector2[] LocalVertices;
        internal readonly Vector2[] LocalNormals;

        public PolygonShape(Vertices vertices, float density)
            : base(ShapeType.Polygon, 0f, density)
        {
            if (vertices == null || vertices.Count < 3)
            {
                throw new ArgumentException("A polygon needs at least three points.", nameof(vertices));
            }

            Vertices = new Vertices();
            Vertices.AddRange(vertices);
            Vector2[] v = vertices.ToArray();
            int n = v.Length;

            // Triangles fanned from the origin give the area, centroid and inertia in one pass;
            // the signed sum is negative for a clockwise list, which is then reversed.
            float area = 0f, inertia = 0f;
            Vector2 centroid = Vector2.Zero;
            for (int i = 0; i < n; i++)
            {
                Vector2 a = v[i], b = v[(i + 1) % n];
                float cross = MathUtils.Cross(a, b);
                area += cross / 2f;
                centroid += (cross / 2f) * (a + b) / 3f;
                inertia += cross / 12f * (Vector2.Dot(a, a) + Vector2.Dot(a, b) + Vector2.Dot(b, b));
            }
            if (Math.Abs(area) < 1e-9f)
            {
                throw new ArgumentException("A polygon needs a non-zero area.", nameof(vertices));
            }
            if (area < 0f)
            {
                Array.Reverse(v);
            }

            LocalVertices = v;
            LocalNormals = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                Vector2 edge = v[(i + 1) % n] - v[i];
                if (edge.LengthSquared() < 1e-12f)
                {
                    throw new ArgumentException("A polygon may not repeat a point.", nameof(vertices));
                }
                LocalNormals[i] = Vector2.Normalize(new Vector2(edge.Y, -edge.X));
            }

            // The sums share the sign of the area, so dividing by the signed area or taking the
            // absolute value gives winding-independent results.
            Centroid = centroid / area;
            Mass = density * Math.Abs(area);
            InertiaAtOrigin = density * Math.Abs(inertia);
        }

        /// <summary>The points as given, body-local.</summary>
        public Vertices Vertices { get; }

        /// <summary>True when a world point lies inside (or on) the polygon placed by the transform.</summary>
        public bool TestPoint(ref Transform transform, ref Vector2 point)
        {
            Vector2 local = transform.ToLocal(point);
            for (int i = 0; i < LocalVertices.Length; i++)
            {
                if (Vector2.Dot(LocalNormals[i], local - LocalVertices[i]) > 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>A circle centred on the body origin.</summary>
    public class CircleShape : Shape
    {
        public CircleShape(float radius, float density)
            : base(ShapeType.Circle, radius, density)
        {
            if (!(radius > 0f))
            {
                throw new ArgumentException("A circle needs a positive radius.", nameof(radius));
            }

            Mass = density * MathF.PI * radius * radius;
            Centroid = Vector2.Zero;
            InertiaAtOrigin = 0.5f * Mass * radius * radius;
        }
    }
}
