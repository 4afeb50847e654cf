// Stand-in for Farseer Physics: a small replacement written for this project from its callers.
using System;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
    /// <summary>Where two fixtures overlap: a normal pointing from A to B and one or two points.</summary>
    internal struct Manifold
    {
        public Vector2 Normal;
        public int Count;
        public Vector2 Point0, Point1;
        public float Depth0, Depth1;

        public float MaxDepth
        {
            get { return Count > 1 ? Math.Max(Depth0, Depth1) : Depth0; }
        }

        public void Add(Vector2 point, float depth)
        {
            if (Count == 0)
            {
                Point0 = point;
                Depth0 = depth;
            }
            else
            {
                Point1 = point;
                Depth1 = depth;
            }
            Count++;
        }
    }

    /// <summary>
    /// Overlap tests between world-space fixture geometry (call UpdateGeometry first): separating
    /// axes for convex polygons, closest features for circles, and segment casts.
    /// </summary>
    internal static class Narrowphase
    {
        /// <summary>How deep a ray's start may sit inside a shape and still hit it at fraction 0.</summary>
        public const float RaySkin = 0.01f;

        /// <summary>How much deeper than the seam overlap a tile's outer faces may reach and still be used.</summary>
        private const float SeamTolerance = 0.15f;

        public static bool Collide(Fixture a, Fixture b, out Manifold m)
        {
            bool aCircle = a.Shape is CircleShape, bCircle = b.Shape is CircleShape;
            if (!aCircle && !bCircle)
            {
                return Polygons(a, b, out m);
            }
            if (!aCircle)
            {
                return PolygonCircle(a, b.WorldCenter, b.Shape.Radius, out m);
            }
            if (!bCircle)
            {
                bool hit = PolygonCircle(b, a.WorldCenter, a.Shape.Radius, out m);
                m.Normal = -m.Normal;
                return hit;
            }
            return Circles(a.WorldCenter, a.Shape.Radius, b.WorldCenter, b.Shape.Radius, out m);
        }

        private static bool Circles(Vector2 ca, float ra, Vector2 cb, float rb, out Manifold m)
        {
            m = default;
            Vector2 d = cb - ca;
            float distance = d.Length();
            if (distance > ra + rb)
            {
                return false;
            }
            m.Normal = distance > 1e-6f ? d / distance : Vector2.UnitY;
            m.Add(ca + m.Normal * ra, ra + rb - distance);
            return true;
        }

        /// <summary>Polygon p against a circle; the normal points from the polygon to the circle.</summary>
        private static bool PolygonCircle(Fixture p, Vector2 c, float r, out Manifold m)
        {
            m = default;
            Vector2[] v = p.WorldVertices, n = p.WorldNormals;
            float separation = float.MinValue;
            int face = 0;
            for (int i = 0; i < v.Length; i++)
            {
                float s = Vector2.Dot(n[i], c - v[i]);
                if (s > r)
                {
                    return false;
                }
                if (s > separation)
                {
                    separation = s;
                    face = i;
                }
            }

            Vector2 v1 = v[face], v2 = v[(face + 1) % v.Length];
            bool pastV1 = Vector2.Dot(c - v1, v2 - v1) <= 0f, pastV2 = Vector2.Dot(c - v2, v1 - v2) <= 0f;
            if (separation <= 0f || (!pastV1 && !pastV2))
            {
                // The centre lies inside or faces this edge: push out along the face normal.
                m.Normal = n[face];
                m.Add(c - m.Normal * r, r - separation);
                return true;
            }

            // Otherwise the closest feature is the corner beyond which the centre lies.
            Vector2 corner = pastV1 ? v1 : v2;
            Vector2 d = c - corner;
            float distance = d.Length();
            if (distance > r)
            {
                return false;
            }
            m.Normal = distance > 1e-6f ? d / distance : n[face];
            m.Add(corner, r - distance);
            return true;
        }

        private static bool Polygons(Fixture a, Fixture b, out Manifold m)
        {
            m = default;
            BestFace(a, b, out float sepA, out int faceA, out float validSepA, out int validFaceA);
            if (sepA > 0f)
            {
                return false;
            }
            BestFace(b, a, out float sepB, out int faceB, out float validSepB, out int validFaceB);
            if (sepB > 0f)
            {
                return false;
            }

            // Faces glued to a neighbouring static face cannot push anything out: that keeps
            // bodies from snagging on the seams between tiles. When the only faces left would push
            // through the whole tile, the overlap belongs to the neighbour and is ignored here.
            if (validFaceA < 0 && validFaceB < 0)
            {
                validSepA = sepA;
                validFaceA = faceA;
                validSepB = sepB;
                validFaceB = faceB;
            }
            else if (Math.Max(validSepA, validSepB) < Math.Max(sepA, sepB) - SeamTolerance)
            {
                return false;
            }

            bool flip = validFaceA < 0 || (validFaceB >= 0 && validSepB > validSepA + 0.0005f);
            Fixture reference = flip ? b : a, incident = flip ? a : b;
            int refFace = flip ? validFaceB : validFaceA;
            float refSeparation = flip ? validSepB : validSepA;

            Vector2[] rv = reference.WorldVertices, iv = incident.WorldVertices, inn = incident.WorldNormals;
            Vector2 normal = reference.WorldNormals[refFace];
            Vector2 r1 = rv[refFace], r2 = rv[(refFace + 1) % rv.Length];

            // The incident face is the one most opposed to the reference normal.
            int incFace = 0;
            float minDot = float.MaxValue;
            for (int i = 0; i < inn.Length; i++)
            {
                float dot = Vector2.Dot(inn[i], normal);
                if (dot < minDot)
                {
                    minDot = dot;
                    incFace = i;
                }
            }
            Vector2 i1 = iv[incFace], i2 = iv[(incFace + 1) % iv.Length];

            // Clip the incident edge to the reference edge's extent, then keep the points that are
            // behind the reference face.
            Vector2 tangent = Vector2.Normalize(r2 - r1);
            if (Clip(ref i1, ref i2, -tangent, -Vector2.Dot(tangent, r1))
                && Clip(ref i1, ref i2, tangent, Vector2.Dot(tangent, r2)))
            {
                float s1 = Vector2.Dot(normal, i1 - r1), s2 = Vector2.Dot(normal, i2 - r1);
                if (s1 <= 0f)
                {
                    m.Add(i1, -s1);
                }
                if (s2 <= 0f)
                {
                    m.Add(i2, -s2);
                }
            }
            if (m.Count == 0)
            {
                // Rounding left nothing after clipping: use the incident vertex deepest along the normal.
                int deepest = 0;
                for (int i = 1; i < iv.Length; i++)
                {
                    if (Vector2.Dot(iv[i], normal) < Vector2.Dot(iv[deepest], normal))
                    {
                        deepest = i;
                    }
                }
                m.Add(iv[deepest], Math.Max(0f, -refSeparation));
            }
            m.Normal = flip ? -normal : normal;
            return true;
        }

        /// <summary>
        /// The face of p along which q sticks out the most (largest separation), over all faces and
        /// over the faces allowed to push (validFace -1 when there is none).
        /// </summary>
        private static void BestFace(Fixture p, Fixture q, out float separation, out int face,
            out float validSeparation, out int validFace)
        {
            Vector2[] pv = p.WorldVertices, pn = p.WorldNormals, qv = q.WorldVertices;
            separation = validSeparation = float.MinValue;
            face = validFace = -1;
            for (int i = 0; i < pv.Length; i++)
            {
                float s = float.MaxValue;
                for (int j = 0; j < qv.Length; j++)
                {
                    s = Math.Min(s, Vector2.Dot(pn[i], qv[j] - pv[i]));
                }
                if (s > separation)
                {
                    separation = s;
                    face = i;
                }
                if (s > validSeparation && CanPush(p, i, q))
                {
                    validSeparation = s;
                    validFace = i;
                }
            }
        }

        /// <summary>
        /// False when pushing along p's face normal would push q out through one of q's internal
        /// faces, or push p out through face i of p itself while that face is internal.
        /// </summary>
        private static bool CanPush(Fixture p, int face, Fixture q)
        {
            if (p.InternalFaces != null && p.InternalFaces[face])
            {
                return false;
            }
            if (q.InternalFaces != null)
            {
                Vector2 normal = p.WorldNormals[face];
                for (int j = 0; j < q.InternalFaces.Length; j++)
                {
                    if (q.InternalFaces[j] && Vector2.Dot(q.WorldNormals[j], normal) < -0.999f)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>Keeps the part of segment p1-p2 where dot(normal, p) &lt;= offset.</summary>
        private static bool Clip(ref Vector2 p1, ref Vector2 p2, Vector2 normal, float offset)
        {
            float d1 = Vector2.Dot(normal, p1) - offset, d2 = Vector2.Dot(normal, p2) - offset;
            if (d1 > 0f && d2 > 0f)
            {
                return false;
            }
            if (d1 > 0f)
            {
                p1 += (p2 - p1) * (d1 / (d1 - d2));
            }
            else if (d2 > 0f)
            {
                p2 += (p1 - p2) * (d2 / (d2 - d1));
            }
            return true;
        }

        /// <summary>
        /// Casts the segment p1 + t·d, t in [0, 1], against a fixture. A shape that holds the start
        /// deeper than RaySkin is not hit; a start within the skin hits at 0 if the ray heads inward.
        /// </summary>
        public static bool RayCast(Fixture f, Vector2 p1, Vector2 d, out float fraction, out Vector2 normal)
        {
            fraction = 0f;
            normal = Vector2.Zero;
            float length = d.Length();
            float enter, exit, inside;

            if (f.Shape is CircleShape)
            {
                Vector2 m = p1 - f.WorldCenter;
                float r = f.Shape.Radius, a = d.LengthSquared(), b = Vector2.Dot(m, d);
                float disc = b * b - a * (m.LengthSquared() - r * r);
                if (disc < 0f)
                {
                    return false;
                }
                float root = MathF.Sqrt(disc);
                enter = (-b - root) / a;
                exit = (-b + root) / a;
                inside = r - m.Length();
                normal = Vector2.Normalize(m + d * Math.Max(enter, 0f));
            }
            else
            {
                // Clip the line against every face plane: entering faces raise the lower bound,
                // leaving faces lower the upper one.
                Vector2[] v = f.WorldVertices, n = f.WorldNormals;
                enter = float.NegativeInfinity;
                exit = float.PositiveInfinity;
                inside = float.MaxValue;
                for (int i = 0; i < v.Length; i++)
                {
                    float num = Vector2.Dot(n[i], v[i] - p1), den = Vector2.Dot(n[i], d);
                    inside = Math.Min(inside, num);
                    if (Math.Abs(den) < 1e-9f)
                    {
                        if (num < 0f)
                        {
                            return false;
                        }
                    }
                    else if (den < 0f && num / den > enter)
                    {
                        enter = num / den;
                        normal = n[i];
                    }
                    else if (den > 0f && num / den < exit)
                    {
                        exit = num / den;
                    }
                }
                if (float.IsNegativeInfinity(enter))
                {
                    return false;
                }
            }

            if (enter > exit || enter > 1f)
            {
                return false;
            }
            if (enter >= 0f)
            {
                fraction = enter;
                return true;
            }
            // The start is inside (or the shape lies behind it).
            if (inside > RaySkin || exit * length <= RaySkin)
            {
                return false;
            }
            return true;
        }
    }
}
