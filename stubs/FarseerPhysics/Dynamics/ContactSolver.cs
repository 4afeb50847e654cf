// Stand-in for Farseer Physics: a small replacement written for this project from its callers.
using System;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// The response to one accepted, sensor-free touching pair during one sub-step: sequential
    /// normal and friction impulses at one or two points, then a positional push along the normal.
    /// </summary>
    internal sealed class ContactSolver
    {
        private const float LinearSlop = 0.002f;
        private const float CorrectionFactor = 0.8f;
        private const float MaxCorrection = 0.2f;
        private const float RestitutionThreshold = 1f;

        private readonly Point[] points = new Point[2];
        private Fixture fixtureA, fixtureB;
        private Body a, b;
        private Vector2 normal, tangent;
        private float friction, imA, imB, iiA, iiB;
        private int count;

        public bool IsLiveIn(World world)
        {
            return fixtureA.IsLiveIn(world) && fixtureB.IsLiveIn(world);
        }

        public void Prepare(Fixture fa, Fixture fb, Manifold m)
        {
            fixtureA = fa;
            fixtureB = fb;
            a = fa.Body;
            b = fb.Body;
            normal = m.Normal;
            tangent = new Vector2(normal.Y, -normal.X);
            // The square root mix makes a frictionless fixture frictionless against anything.
            friction = MathF.Sqrt(Math.Max(0f, fa.Friction * fb.Friction));
            float restitution = Math.Max(fa.Restitution, fb.Restitution);
            imA = a.InverseMass;
            imB = b.InverseMass;
            iiA = a.InverseInertia;
            iiB = b.InverseInertia;
            Vector2 centerA = a.WorldCenter, centerB = b.WorldCenter;

            count = m.Count;
            for (int i = 0; i < count; i++)
            {
                ref Point p = ref points[i];
                Vector2 point = i == 0 ? m.Point0 : m.Point1;
                p.RA = point - centerA;
                p.RB = point - centerB;
                float rnA = MathUtils.Cross(p.RA, normal), rnB = MathUtils.Cross(p.RB, normal);
                float rtA = MathUtils.Cross(p.RA, tangent), rtB = MathUtils.Cross(p.RB, tangent);
                float kNormal = imA + imB + iiA * rnA * rnA + iiB * rnB * rnB;
                float kTangent = imA + imB + iiA * rtA * rtA + iiB * rtB * rtB;
                p.NormalMass = kNormal > 0f ? 1f / kNormal : 0f;
                p.TangentMass = kTangent > 0f ? 1f / kTangent : 0f;
                // Impulses restart from zero on every Prepare, so nothing carries over between
                // sub-steps, whereas Farseer's solver by default warm-starts each contact with the
                // previous step's impulses.
                p.NormalImpulse = p.TangentImpulse = 0f;

                // Only a real impact bounces; a slow approach (gravity's pull on a resting body)
                // is removed completely.
                float approach = Vector2.Dot(RelativeVelocity(ref p), normal);
                p.Bias = approach < -RestitutionThreshold ? -restitution * approach : 0f;
            }
        }

        public void SolveVelocity()
        {
            for (int i = 0; i < count; i++)
            {
                ref Point p = ref points[i];
                float lambda = -p.TangentMass * Vector2.Dot(RelativeVelocity(ref p), tangent);
                float maxFriction = friction * p.NormalImpulse;
                float total = Math.Clamp(p.TangentImpulse + lambda, -maxFriction, maxFriction);
                Apply(ref p, tangent * (total - p.TangentImpulse));
                p.TangentImpulse = total;
            }
            for (int i = 0; i < count; i++)
            {
                ref Point p = ref points[i];
                float lambda = -p.NormalMass * (Vector2.Dot(RelativeVelocity(ref p), normal) - p.Bias);
                float total = Math.Max(p.NormalImpulse + lambda, 0f);
                Apply(ref p, normal * (total - p.NormalImpulse));
                p.NormalImpulse = total;
            }
        }

        /// <summary>Moves the bodies apart along the current normal (translation only).</summary>
        public void SolvePosition()
        {
            fixtureA.UpdateGeometry();
            fixtureB.UpdateGeometry();
            if (imA + imB == 0f || !Narrowphase.Collide(fixtureA, fixtureB, out Manifold m))
            {
                return;
            }
            float correction = Math.Min(CorrectionFactor * (m.MaxDepth - LinearSlop), MaxCorrection);
            if (correction > 0f)
            {
                // Farseer's position solver also turns the bodies by their inverse inertia; this
                // push only moves them, split by inverse mass, and it works from a manifold
                // collided afresh rather than from the points stored at Prepare.
                Vector2 push = m.Normal * (correction / (imA + imB));
                if (imA > 0f)
                {
                    a.Translate(-push * imA);
                }
                if (imB > 0f)
                {
                    b.Translate(push * imB);
                }
            }
        }

        private Vector2 RelativeVelocity(ref Point p)
        {
            return b.LinearVelocity + MathUtils.Cross(b.AngularVelocity, p.RB)
                - a.LinearVelocity - MathUtils.Cross(a.AngularVelocity, p.RA);
        }

        private void Apply(ref Point p, Vector2 impulse)
        {
            if (imA > 0f)
            {
                a.LinearVelocity -= impulse * imA;
                a.AngularVelocity -= iiA * MathUtils.Cross(p.RA, impulse);
            }
            if (imB > 0f)
            {
                b.LinearVelocity += impulse * imB;
                b.AngularVelocity += iiB * MathUtils.Cross(p.RB, impulse);
            }
        }

        private struct Point
        {
            public Vector2 RA, RB;
            public float NormalMass, TangentMass, Bias;
            public float NormalImpulse, TangentImpulse;
        }
    }
}
