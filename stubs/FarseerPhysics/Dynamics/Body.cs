// Stand-in for Farseer Physics: a small replacement written for this project from its callers.
using System;
using System.Collections.Generic;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        /// <summary>Never moves.</summary>
        Static,

        /// <summary>Moves by its own velocity only: no gravity, not pushed by anything.</summary>
        Kinematic,

        /// <summary>Moved by gravity, impulses and contacts.</summary>
        Dynamic,
    }

    /// <summary>
    /// A rigid body: a position (of its origin), a rotation about that origin, velocities and the
    /// fixtures that give it shape and mass. A new body is static.
    /// </summary>
    public class Body
    {
        private Vector2 position;
        private float rotation;
        private BodyType bodyType = BodyType.Static;
        private bool enabled = true;
        private float mass = 1f;
        private float inertia;
        private Vector2 localCenter;

        internal Body(World world, Vector2 position)
        {
            this.position = position;
            World = world;
            world.AddBody(this);
        }

        public Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
                TransformChanged();
            }
        }

        /// <summary>Angle in radians, counter-clockwise, about the body origin.</summary>
        public float Rotation
        {
            get { return rotation; }
            set
            {
                rotation = value;
                TransformChanged();
            }
        }

        /// <summary>Velocity of the centre of mass.</summary>
        public Vector2 LinearVelocity { get; set; }

        /// <summary>Centre of mass in body-local coordinates.</summary>
        public Vector2 LocalCenter => localCenter;

        /// <summary>
        /// Density × area summed over the fixtures, recomputed when fixtures are added or removed.
        /// A value set here holds until then. A body whose fixtures weigh nothing gets mass 1.
        /// </summary>
        public float Mass
        {
            get { return mass; }
            set
            {
                float newMass = value > 0f && !float.IsInfinity(value) ? value : 1f;
                inertia *= newMass / mass;
                mass = newMass;
            }
        }

        /// <summary>A disabled body neither moves nor collides nor is hit by rays, but keeps its state.</summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                    StaticGeometryChanged();
                }
            }
        }

        /// <summary>Kept for the callers; bodies here never sleep.</summary>
        public bool Awake { get; set; } = true;

        public bool FixedRotation { get; set; }

        public bool IgnoreGravity { get; set; }

        public BodyType BodyType
        {
            get { return bodyType; }
            set
            {
                if (value == bodyType)
                {
                    return;
                }
                if (value == BodyType.Static)
                {
                    LinearVelocity = Vector2.Zero;
                    AngularVelocity = 0f;
                }
                // Leaving or joining the static geometry both change the tile seams.
                StaticGeometryChanged();
                bodyType = value;
                StaticGeometryChanged();
            }
        }

        public object UserData { get; set; }

        public List<Fixture> FixtureList { get; } = new List<Fixture>();

        /// <summary>The world holding the body; null once removed.</summary>
        internal World World { get; set; }

        internal float AngularVelocity { get; set; }

        /// <summary>Bumped on every transform change, so fixtures know to refresh their geometry.</summary>
        internal int Version { get; private set; }

        /// <summary>The sub-step in which the body last had a solid contact.</summary>
        internal int ContactStamp { get; set; }

        internal float InverseMass => bodyType == BodyType.Dynamic ? 1f / mass : 0f;

        internal float InverseInertia => bodyType == BodyType.Dynamic && !FixedRotation && inertia > 0f ? 1f / inertia : 0f;

        internal Vector2 WorldCenter => position + MathUtils.Rotate(localCenter, MathF.Cos(rotation), MathF.Sin(rotation));

        public Fixture CreateFixture(Shape shape)
        {
            return CreateFixture(shape, null);
        }

        /// <summary>The user data argument is accepted for the callers' signature and not kept.</summary>
        public Fixture CreateFixture(Shape shape, object userData)
        {
            if (shape == null)
            {
                throw new ArgumentNullException(nameof(shape));
            }
            Fixture fixture = new Fixture(this, shape);
            FixtureList.Add(fixture);
            ResetMassData();
            StaticGeometryChanged();
            return fixture;
        }

        public void DestroyFixture(Fixture fixture)
        {
            if (fixture == null || !FixtureList.Contains(fixture))
            {
                return;
            }
            StaticGeometryChanged();
            FixtureList.Remove(fixture);
            fixture.Attached = false;
            ResetMassData();
        }

        public void ApplyLinearImpulse(Vector2 impulse)
        {
            ApplyLinearImpulse(ref impulse);
        }

        /// <summary>Changes the velocity by impulse / mass; only dynamic bodies respond.</summary>
        public void ApplyLinearImpulse(ref Vector2 impulse)
        {
            if (bodyType != BodyType.Dynamic)
            {
                return;
            }
            LinearVelocity += impulse / mass;
            Awake = true;
        }

        /// <summary>Advances the centre of mass and the angle by the velocities over h seconds.</summary>
        internal void Advance(float h)
        {
            if (FixedRotation)
            {
                AngularVelocity = 0f;
            }
            if (AngularVelocity == 0f)
            {
                position += LinearVelocity * h;
            }
            else
            {
                Vector2 center = WorldCenter + LinearVelocity * h;
                rotation += AngularVelocity * h;
                position = center - MathUtils.Rotate(localCenter, MathF.Cos(rotation), MathF.Sin(rotation));
            }
            Version++;
        }

        internal void Translate(Vector2 offset)
        {
            position += offset;
            Version++;
        }

        private void TransformChanged()
        {
            Version++;
            StaticGeometryChanged();
        }

        internal void StaticGeometryChanged()
        {
            if (World != null && bodyType == BodyType.Static && FixtureList.Count > 0)
            {
                World.StaticsChanged = true;
            }
        }

        private void ResetMassData()
        {
            float totalMass = 0f, totalInertia = 0f;
            Vector2 weightedCenter = Vector2.Zero;
            foreach (Fixture fixture in FixtureList)
            {
                totalMass += fixture.Shape.Mass;
                weightedCenter += fixture.Shape.Mass * fixture.Shape.Centroid;
                totalInertia += fixture.Shape.InertiaAtOrigin;
            }

            if (totalMass > 0f)
            {
                mass = totalMass;
                localCenter = weightedCenter / totalMass;
                inertia = totalInertia - totalMass * localCenter.LengthSquared();
            }
            else
            {
                // Nothing to weigh: a unit mass keeps impulses finite, and no inertia means no spin.
                mass = 1f;
                localCenter = Vector2.Zero;
                inertia = 0f;
            }
        }
    }
}
