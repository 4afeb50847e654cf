// Stand-in for Farseer Physics: a small replacement written for this project from its callers.
using System;
using System.Collections.Generic;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// Holds the bodies and steps them. Step(dt) clamps dt to MaxStep and splits it into equal
    /// sub-steps of at most MaxSubStep seconds, or more when something moves fast, so that no body
    /// travels further than MaxTravel in one. A sub-step applies gravity, moves the bodies, finds
    /// the touching fixture pairs (asking their OnCollision handlers), solves the contact impulses,
    /// pushes overlapping bodies apart and stops bodies that have come to rest.
    /// </summary>
    public class World
    {
        private const float MaxStep = 1f / 20f;
        private const float MaxSubStep = 1f / 120f;
        private const float MaxTravel = 0.1f;
        private const int MaxSubSteps = 32;
        private const float RestSpeed = 0.05f;

        private readonly Vector2 gravity;
        private readonly List<Body> bodies = new List<Body>();
        private readonly List<Body> activeBodies = new List<Body>();
        private readonly List<Fixture> allFixtures = new List<Fixture>();
        private readonly List<Fixture> movingFixtures = new List<Fixture>();
        private readonly Dictionary<long, PairState> pairs = new Dictionary<long, PairState>();
        private readonly List<long> stalePairs = new List<long>();
        private readonly List<ContactSolver> contacts = new List<ContactSolver>();
        private readonly List<ContactSolver> contactPool = new List<ContactSolver>();
        private int stepCount;
        private int subStepCount;

        public World(Vector2 gravity)
        {
            this.gravity = gravity;
        }

        public IReadOnlyList<Body> BodyList => bodies;

        /// <summary>Set when static geometry changed, so the tile seams are found again.</summary>
        internal bool StaticsChanged { get; set; }

        internal void AddBody(Body body)
        {
            bodies.Add(body);
        }

        public void RemoveBody(Body body)
        {
            if (body != null && body.World == this && bodies.Remove(body))
            {
                body.StaticGeometryChanged();
                body.World = null;
            }
        }

        public void Step(float dt)
        {
            if (!(dt > 0f))
            {
                return;
            }
            dt = Math.Min(dt, MaxStep);
            if (StaticsChanged)
            {
                StaticsChanged = false;
                FindInternalFaces();
            }
            stepCount++;

            float maxSpeed = 0f;
            foreach (Body body in bodies)
            {
                if (body.Enabled && body.BodyType != BodyType.Static)
                {
                    maxSpeed = Math.Max(maxSpeed, body.LinearVelocity.Length());
                }
            }
            int count = Math.Max((int)MathF.Ceiling(dt / MaxSubStep - 0.001f), (int)MathF.Ceiling(maxSpeed * dt / MaxTravel));
            count = Math.Clamp(count, 1, MaxSubSteps);
            for (int i = 0; i < count; i++)
            {
                SubStep(dt / count);
            }
        }

        /// <summary>
        /// Reports the fixtures the segment point1-point2 enters, nearest first, skipping disabled
        /// bodies and fixtures that contain point1. The callback gets (fixture, point, normal,
        /// fraction) and returns -1 to ignore the fixture, 0 to stop, a fraction to clip the ray
        /// there (farther hits are dropped), or 1 to go on.
        /// </summary>
        public void RayCast(Func<Fixture, Vector2, Vector2, float, float> callback, Vector2 point1, Vector2 point2)
        {
            Vector2 d = point2 - point1;
            if (callback == null || d.LengthSquared() == 0f)
            {
                return;
            }
            Vector2 min = Vector2.Min(point1, point2), max = Vector2.Max(point1, point2);
            var hits = new List<(float Fraction, Fixture Fixture, Vector2 Normal)>();
            foreach (Body body in bodies)
            {
                if (!body.Enabled)
                {
                    continue;
                }
                foreach (Fixture fixture in body.FixtureList)
                {
                    fixture.UpdateGeometry();
                    if (Overlaps(fixture.AabbMin, fixture.AabbMax, min, max)
                        && Narrowphase.RayCast(fixture, point1, d, out float fraction, out Vector2 normal))
                    {
                        hits.Add((fraction, fixture, normal));
                    }
                }
            }
            hits.Sort((a, b) => a.Fraction.CompareTo(b.Fraction));

            float limit = 1f;
            foreach ((float fraction, Fixture fixture, Vector2 normal) in hits)
            {
                if (fraction > limit)
                {
                    break;
                }
                if (fixture.IsLiveIn(this))
                {
                    float result = callback(fixture, point1 + d * fraction, normal, fraction);
                    if (result == 0f)
                    {
                        return;
                    }
                    if (result > 0f)
                    {
                        limit = Math.Min(limit, result);
                    }
                }
            }
        }

        private void SubStep(float h)
        {
            subStepCount++;
            activeBodies.Clear();
            activeBodies.AddRange(bodies);
            activeBodies.RemoveAll(b => !b.Enabled);
            foreach (Body body in activeBodies)
            {
                if (body.BodyType == BodyType.Dynamic && !body.IgnoreGravity)
                {
                    body.LinearVelocity += gravity * h;
                }
                if (body.BodyType != BodyType.Static)
                {
                    body.Advance(h);
                }
            }

            FindContacts();
            for (int i = Math.Max(1, Settings.VelocityIterations); i > 0; i--)
            {
                foreach (ContactSolver contact in contacts)
                {
                    if (contact.IsLiveIn(this))
                    {
                        contact.SolveVelocity();
                    }
                }
            }
            for (int i = Math.Max(1, Settings.PositionIterations); i > 0; i--)
            {
                foreach (ContactSolver contact in contacts)
                {
                    if (contact.IsLiveIn(this))
                    {
                        contact.SolvePosition();
                    }
                }
            }

            // Bodies in contact that have all but stopped are stopped exactly, so a resting body
            // reports a zero velocity.
            foreach (Body body in activeBodies)
            {
                if (body.BodyType == BodyType.Dynamic && body.ContactStamp == subStepCount)
                {
                    Vector2 v = body.LinearVelocity;
                    body.LinearVelocity = new Vector2(Math.Abs(v.X) < RestSpeed ? 0f : v.X, Math.Abs(v.Y) < RestSpeed ? 0f : v.Y);
                    if (Math.Abs(body.AngularVelocity) < RestSpeed)
                    {
                        body.AngularVelocity = 0f;
                    }
                }
            }

            // Pairs that no longer touch are forgotten, so their next touch asks the handlers again.
            stalePairs.Clear();
            foreach (KeyValuePair<long, PairState> pair in pairs)
            {
                if (pair.Value.Stamp != subStepCount)
                {
                    stalePairs.Add(pair.Key);
                }
            }
            stalePairs.ForEach(key => pairs.Remove(key));
        }

        private void FindContacts()
        {
            allFixtures.Clear();
            movingFixtures.Clear();
            foreach (Body body in activeBodies)
            {
                foreach (Fixture fixture in body.FixtureList)
                {
                    fixture.UpdateGeometry();
                    allFixtures.Add(fixture);
                    if (body.BodyType != BodyType.Static)
                    {
                        movingFixtures.Add(fixture);
                    }
                }
            }

            contacts.Clear();
            foreach (Fixture a in movingFixtures)
            {
                foreach (Fixture b in allFixtures)
                {
                    // Pairs of two moving bodies are met twice and taken once. Pairs where neither
                    // body is dynamic are never tested.
                    Body bodyA = a.Body, bodyB = b.Body;
                    if (bodyA != bodyB
                        && (bodyB.BodyType == BodyType.Static || a.Id < b.Id)
                        && (bodyA.BodyType == BodyType.Dynamic || bodyB.BodyType == BodyType.Dynamic)
                        && a.CollisionFilter.Accepts(b.CollisionFilter)
                        && Overlaps(a.AabbMin, a.AabbMax, b.AabbMin, b.AabbMax)
                        && a.IsLiveIn(this) && b.IsLiveIn(this))
                    {
                        TouchPair(a.Id < b.Id ? a : b, a.Id < b.Id ? b : a);
                    }
                }
            }
        }

        /// <summary>
        /// For a pair (a.Id &lt; b.Id) whose boxes overlap: when the shapes touch, asks the handlers
        /// if the touch is new, or again once per Step while they keep rejecting it, and queues
        /// the physical response of an accepted, sensor-free pair.
        /// </summary>
        private void TouchPair(Fixture a, Fixture b)
        {
            if (!Narrowphase.Collide(a, b, out Manifold manifold))
            {
                return;
            }
            long key = ((long)a.Id << 32) | (uint)b.Id;
            if (!pairs.TryGetValue(key, out PairState state))
            {
                pairs[key] = state = new PairState { Accepted = AskHandlers(a, b), AskedStep = stepCount };
            }
            else if (!state.Accepted && state.AskedStep != stepCount)
            {
                state.Accepted = AskHandlers(a, b);
                state.AskedStep = stepCount;
            }
            state.Stamp = subStepCount;

            // The handlers may have disabled or removed either body.
            if (state.Accepted && !a.IsSensor && !b.IsSensor && a.IsLiveIn(this) && b.IsLiveIn(this))
            {
                if (contacts.Count == contactPool.Count)
                {
                    contactPool.Add(new ContactSolver());
                }
                ContactSolver contact = contactPool[contacts.Count];
                contact.Prepare(a, b, manifold);
                contacts.Add(contact);
                a.Body.ContactStamp = b.Body.ContactStamp = subStepCount;
            }
        }

        /// <summary>Both handlers get one shared Contact, each with its own fixture first.</summary>
        private static bool AskHandlers(Fixture a, Fixture b)
        {
            if (a.OnCollision == null && b.OnCollision == null)
            {
                return true;
            }
            Contact contact = new Contact();
            bool accepted = true;
            if (a.OnCollision != null)
            {
                accepted &= a.OnCollision(a, b, contact);
            }
            if (b.OnCollision != null)
            {
                accepted &= b.OnCollision(b, a, contact);
            }
            return accepted && contact.Enabled;
        }

        /// <summary>
        /// Marks the faces of static polygons that lie flat against a face of another static
        /// polygon (the seams inside a row or column of tiles): nothing may be pushed out through them.
        /// </summary>
        private void FindInternalFaces()
        {
            var statics = new List<Fixture>();
            foreach (Body body in bodies)
            {
                foreach (Fixture fixture in body.FixtureList)
                {
                    fixture.InternalFaces = null;
                    if (body.BodyType == BodyType.Static && body.Enabled && !fixture.IsSensor && fixture.WorldVertices != null)
                    {
                        fixture.UpdateGeometry();
                        fixture.InternalFaces = new bool[fixture.WorldVertices.Length];
                        statics.Add(fixture);
                    }
                }
            }

            Vector2 margin = new Vector2(0.01f);
            foreach (Fixture f in statics)
            {
                foreach (Fixture g in statics)
                {
                    if (f == g || !Overlaps(f.AabbMin - margin, f.AabbMax + margin, g.AabbMin, g.AabbMax))
                    {
                        continue;
                    }
                    for (int i = 0; i < f.InternalFaces.Length; i++)
                    {
                        for (int j = 0; j < g.InternalFaces.Length && !f.InternalFaces[i]; j++)
                        {
                            f.InternalFaces[i] = Covers(g, j, f, i);
                        }
                    }
                }
            }
        }

        /// <summary>True when face j of g faces face i of f on the same line and spans all of it.</summary>
        private static bool Covers(Fixture g, int j, Fixture f, int i)
        {
            const float Tolerance = 1e-3f;
            Vector2 n = f.WorldNormals[i], f1 = f.WorldVertices[i], f2 = f.WorldVertices[(i + 1) % f.WorldVertices.Length];
            Vector2 g1 = g.WorldVertices[j], g2 = g.WorldVertices[(j + 1) % g.WorldVertices.Length];
            if (Vector2.Dot(n, g.WorldNormals[j]) > -0.999f || Math.Abs(Vector2.Dot(n, g1 - f1)) > Tolerance)
            {
                return false;
            }
            float length = Vector2.Distance(f1, f2);
            Vector2 tangent = (f2 - f1) / length;
            float t1 = Vector2.Dot(tangent, g1 - f1), t2 = Vector2.Dot(tangent, g2 - f1);
            return Math.Min(t1, t2) <= Tolerance && Math.Max(t1, t2) >= length - Tolerance;
        }

        private static bool Overlaps(Vector2 minA, Vector2 maxA, Vector2 minB, Vector2 maxB)
        {
            return minA.X <= maxB.X && minB.X <= maxA.X && minA.Y <= maxB.Y && minB.Y <= maxA.Y;
        }

        private sealed class PairState
        {
            public bool Accepted;
            public int AskedStep;
            public int Stamp;
        }
    }
}
