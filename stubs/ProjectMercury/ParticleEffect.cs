// Stand-in for the Mercury particle library, written for this project: not the real engine, only
// the members the game calls. Particles are plain squares; see Renderers/SpriteBatchRenderer.cs.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace ProjectMercury
{
    /// <summary>
    /// A particle effect. Each Trigger emits ParticlesPerTrigger particles at a screen position,
    /// flying off in random directions; Update moves and ages them and drops those older than
    /// Lifetime. The public fields are the effect's data: the content pipeline fills them from an
    /// effect asset (Effects/*.xml, read back by MonoGame's reflective reader).
    /// </summary>
    public class ParticleEffect
    {
        /// <summary>Particles emitted by one Trigger.</summary>
        public int ParticlesPerTrigger = 1;

        /// <summary>Life of a particle, in seconds.</summary>
        public float Lifetime = 1f;

        /// <summary>Top speed of a particle, in pixels per second (each gets 50-100 % of it).</summary>
        public float Speed;

        /// <summary>Side of a particle's square, in pixels.</summary>
        public float Size = 4f;

        /// <summary>Colour of a new particle; the renderer fades it out with age.</summary>
        public Color Colour = Color.White;

        static readonly Random random = new Random();

        internal readonly List<Particle> Particles = new List<Particle>();

        /// <summary>Number of live particles.</summary>
        [ContentSerializerIgnore]
        public int ActiveParticlesCount
        {
            get { return Particles.Count; }
        }

        /// <summary>Loads the effect's textures: this stand-in has none.</summary>
        public void LoadContent(ContentManager content)
        {
        }

        /// <summary>Makes the effect ready to trigger: drops every particle.</summary>
        public void Initialise()
        {
            Particles.Clear();
        }

        /// <summary>Emits ParticlesPerTrigger new particles at a position in screen pixels.</summary>
        public void Trigger(Vector2 position)
        {
            for (int i = 0; i < ParticlesPerTrigger; i++)
            {
                float angle = (float)(random.NextDouble() * MathHelper.TwoPi);
                float speed = Speed * (float)(0.5 + 0.5 * random.NextDouble());
                Particles.Add(new Particle
                {
                    Position = position,
                    Velocity = new Vector2(MathF.Cos(angle), MathF.Sin(angle)) * speed,
                });
            }
        }

        /// <summary>Moves and ages every particle by the given time, and drops the dead.</summary>
        public void Update(float seconds)
        {
            for (int i = Particles.Count - 1; i >= 0; i--)
            {
                Particle p = Particles[i];
                p.Age += seconds;
                if (p.Age >= Lifetime)
                {
                    // Order does not matter: move the last particle into the hole.
                    Particles[i] = Particles[Particles.Count - 1];
                    Particles.RemoveAt(Particles.Count - 1);
                    continue;
                }
                p.Position += p.Velocity * seconds;
                Particles[i] = p;
            }
        }
    }

    /// <summary>One particle: where it is (screen pixels), how it moves, how old it is (seconds).</summary>
    internal struct Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public float Age;
    }
}
