/*
 * Wraps a Farseer body so game objects can be handled as models: position, rotation and size are
 * read from or written to the body, and the body's UserData points back at the model so collision
 * code can find it. Constructors create a dynamic body and, optionally, one polygon fixture whose
 * extent is cached as the model's size. Each frame HandleInput empties the queued one-shot sounds.
 * Update then syncs the body's enabled flag with IsActiveInPhysics, plays whatever was queued
 * since, and restarts the single persistent sound whenever it has stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Audio;
using FreezeEverything.Game;

namespace FreezeEverything.Model
{
    internal class PhysicsModel : IModelable, IAudible, IPointsProvider
    {
        protected Size lastKnownSize;
        protected FarseerPhysics.Dynamics.World physicsWorld;

        protected Vector2 center = Vector2.Zero;

        private Body _body;
        private bool _activeInPhysics = true;
        private DateTime _createdTime;

        public PhysicsModel(FarseerPhysics.Dynamics.World physicsWorld, Vector2 position)
        {
            this.physicsWorld = physicsWorld;

            this.Body = BodyFactory.CreateBody(physicsWorld, position);

            this.Body.BodyType = BodyType.Dynamic;
            // Tile.HandleCollision relies on this back-reference to recognise a Player from a
            // fixture.
            this.Body.UserData = this;

            this.IsActiveInGame = true;

            // Wall-clock time from DateTime.Now, independent of GameTime.
            this.CreatedTime = DateTime.Now;

            this.FrameSounds = new List<SoundEffect>();
        }

        public PhysicsModel(FarseerPhysics.Dynamics.World physicsWorld, Vector2 position, Vertices fixtureVertices, float density) 
            : this(physicsWorld, position)
        {
            if (fixtureVertices.Count < 2) // because 1 is a point
                throw new ArgumentException("Vertices list must have more than one point.");

            Fixture fix = FixtureFactory.CreatePolygon(fixtureVertices, density, Body);

            // Caches the fixture's extent; for ShotgunShell's corners this gives 0.25 by 0.08.
            updateSize();
        }

        public PhysicsModel(FarseerPhysics.Dynamics.World physicsWorld, Vector2 position, float width, float height, float density)
            : this(physicsWorld, position, createRectangle(width, height), density)
        {
            // Replaces the size computed by the chained constructor with the requested values,
            // which match it for a rectangle.
            lastKnownSize = new Size(width, height);
        }

        private static Vertices createRectangle(float width, float height)
        {
            // PolygonTools takes half extents, hence the halving.
            Vertices vertices = PolygonTools.CreateRectangle(width / 2, height / 2);
            return vertices;
        }

        public Body Body
        {
            get { return _body; }
            protected set { _body = value; }
        }

        public DateTime CreatedTime
        {
            get { return _createdTime; }
            private set { _createdTime = value; }
        }
        

        public bool IsActiveInPhysics
        {
            get { return _activeInPhysics; }
            protected set { _activeInPhysics = value; }
        }

        private bool _activeInGame;
        public bool IsActiveInGame
        {
            get { return _activeInGame; }
            set { _activeInGame = value; }
        }

        public Vector2 Position
        {
            get { return Body.Position; }
            set { Body.Position = value; }
        }

        public Rect Bounds
        {
            // Built from the cached size, so it reflects fixture changes only after updateSize has
            // run.
            get { return new Rect(this.lastKnownSize.Width, this.lastKnownSize.Height, this.Position); }
        }

        public float Rotation
        {
            // The sign is flipped both ways, so a value set here reads back unchanged while the
            // body holds its negation.
            get { return -(Body.Rotation); }
            set { Body.Rotation = -(value); }
        }

        public Vector2 Center
        {
            get { return Body.LocalCenter; }
        }

        public Size Size
        {
            get { return lastKnownSize; }
        }

        public virtual void HandleInput(InputState inputState)
        {
            this.FrameSounds.Clear();
        }

        public virtual void Update(GameTime gameTime)
        {
            // Body.Enabled is written only when it differs from the flag, so toggling
            // IsActiveInPhysics takes effect at the next Update.
            if (Body.Enabled != _activeInPhysics)
                Body.Enabled = _activeInPhysics;

            // The list is emptied only in HandleInput, so a frame that skips HandleInput plays the
            // same sounds again.
            foreach (SoundEffect sound in this.FrameSounds)
                sound.Play();

            // Restarting a stopped instance makes the persistent sound loop; a newly created
            // instance starts here on the next Update.
            if (this.currentSoundEffect != null && this.currentSoundEffect.State == SoundState.Stopped)
                this.currentSoundEffect.Play();
        }

        protected void updateSize()
        {
            this.lastKnownSize = CalculateSize(Body);
        }

        public static Size CalculateSize(Body body)
        {
            float x1, y1;
            float x2, y2;

            x1 = float.MaxValue;
            y1 = float.MaxValue;
            x2 = float.MinValue;
            y2 = float.MinValue;

            // The switch returns inside the loop, so only the first fixture is measured; polygon
            // vertices are body-local, so rotation does not change the result.
            foreach (Fixture fix in body.FixtureList)
            {

                switch (fix.Shape.ShapeType)
                {
                    case FarseerPhysics.Collision.Shapes.ShapeType.Polygon:
                        Vertices v = (fix.Shape as FarseerPhysics.Collision.Shapes.PolygonShape).Vertices;

                        foreach (Vector2 point in v)
                        {
                            x1 = Math.Min(x1, point.X);
                            y1 = Math.Min(y1, point.Y);
                            x2 = Math.Max(x2, point.X);
                            y2 = Math.Max(y2, point.Y);
                        }

                        return new Size(x2 - x1, y2 - y1);

                    case FarseerPhysics.Collision.Shapes.ShapeType.Circle:
                        // Width and height are both set to the radius.
                        return new Size(fix.Shape.Radius, fix.Shape.Radius);

                    default: throw new NotImplementedException("Shape type not supported.");
                }
            }

            // Reached only when the body has no fixtures.
            throw new NotImplementedException("Body has no fixtures so the size is undefined!");

        }

        private List<SoundEffect> _frameSounds;
        public List<SoundEffect> FrameSounds
        {
            get
            {
                return this._frameSounds;
            }
            protected set
            {
                this._frameSounds = value;
            }
        }

        public void QueueSound(SoundEffect sound)
        {
            this.FrameSounds.Add(sound);
        }

        protected SoundEffectInstance currentSoundEffect;

        public void PersistSound(SoundEffect sound)
        {
            // Only one persistent sound is kept; the previous one is stopped and released before
            // being replaced.
            if (this.currentSoundEffect != null)
            {
                this.currentSoundEffect.Stop();
                this.currentSoundEffect.Dispose();
            }

            this.currentSoundEffect = sound.CreateInstance();
        }

        private GivePointsDelegate _gpDelegate;
        /// <summary>
        /// Only stored here; nothing in this class invokes it.
        /// </summary>
        public GivePointsDelegate GivePoints
        {
            get
            {
                return this._gpDelegate;
            }
            set
            {
                this._gpDelegate = value;
            }
        }
    }
}
