// Stand-in for Farseer Physics: a small replacement written for this project from its callers.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
    /// <summary>A list of polygon points in body-local coordinates, counter-clockwise.</summary>
    public class Vertices : List<Vector2>
    {
        /// <summary>Reverses the point order in place (turns a clockwise list counter-clockwise).</summary>
        public new void Reverse()
        {
            base.Reverse();
        }
    }

    public static class MathUtils
    {
        public static Vector2 Abs(Vector2 v)
        {
            return new Vector2(Math.Abs(v.X), Math.Abs(v.Y));
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        internal static float Cross(Vector2 a, Vector2 b)
        {
            return a.X * b.Y - a.Y * b.X;
        }

        /// <summary>Cross product of an angular velocity with a vector: w × r.</summary>
        internal static Vector2 Cross(float w, Vector2 r)
        {
            return new Vector2(-w * r.Y, w * r.X);
        }

        internal static Vector2 Rotate(Vector2 v, float cos, float sin)
        {
            return new Vector2(cos * v.X - sin * v.Y, sin * v.X + cos * v.Y);
        }
    }

    /// <summary>A 2×2 matrix given by rows: (a11 a12 / a21 a22).</summary>
    public readonly struct Mat22
    {
        internal readonly float A11, A12, A21, A22;

        public Mat22(float a11, float a12, float a21, float a22)
        {
            A11 = a11;
            A12 = a12;
            A21 = a21;
            A22 = a22;
        }
    }

    /// <summary>A position and a rotation matrix: maps body-local points to world points.</summary>
    public readonly struct Transform
    {
        internal readonly Vector2 Position;
        internal readonly Mat22 R;

        public Transform(ref Vector2 position, ref Mat22 rotation)
        {
            Position = position;
            R = rotation;
        }

        /// <summary>World point to local point: Rᵀ (p - position).</summary>
        internal Vector2 ToLocal(Vector2 point)
        {
            Vector2 d = point - Position;
            return new Vector2(R.A11 * d.X + R.A21 * d.Y, R.A12 * d.X + R.A22 * d.Y);
        }
    }

    public static class PolygonTools
    {
        /// <summary>A box centred on the origin, from its half width and half height.</summary>
        public static Vertices CreateRectangle(float halfWidth, float halfHeight)
        {
            return new Vertices
            {
                new Vector2(-halfWidth, -halfHeight),
                new Vector2(halfWidth, -halfHeight),
                new Vector2(halfWidth, halfHeight),
                new Vector2(-halfWidth, halfHeight),
            };
        }
    }
}
