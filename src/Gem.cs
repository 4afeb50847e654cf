/*
 * A collectible gem: a kinematic sensor octagon that bobs up and down and carries a point value
 * chosen by its type.
 */
using System.ComponentModel;
using FarseerPhysics.Dynamics;
using FreezeEverything.Actors;
using FreezeEverything.Game;
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using System;
using Microsoft.Xna.Framework.Audio;
using FarseerPhysics.Common;

namespace FreezeEverything
{
	class Gem : PhysicsModel
	{
		private const float hw = 0.165F;
		private const float hh = 0.165F;

		public int PointValue;
		private Vector2 startPosition;
		private Vector2 previousVelocity = new Vector2(0, 0.5F);

		private static Vertices GemVertices
		{
			get
			{
				var verts = new Vertices()
				{
					new Vector2(0.055000F, 0.165000F),
					new Vector2(0.110000F, 0.110000F),
					new Vector2(0.110000F, -0.110000F),
					new Vector2(0.055000F, -0.165000F),
					new Vector2(-0.055000F, -0.165000F),
					new Vector2(-0.110000F, -0.110000F),
					new Vector2(-0.110000F, 0.110000F),
					new Vector2(-0.055000F, 0.165000F)
				};
				// The points are listed clockwise with y up, and reversing them makes the winding
				// counter-clockwise.
				verts.Reverse();
				return verts;
			}
		}

		public Gem(World physicsWorld, Vector2 position, GemType gemType)
			: base(physicsWorld, position, GemVertices, 0F)
		{
			Body.BodyType = BodyType.Kinematic;
			foreach (var f in Body.FixtureList)
			{
				// As a sensor the gem reports contacts without pushing anything. It sits in Cat7
				// and tests only against Cat1.
				f.IsSensor = true;
				f.CollisionFilter.CollisionCategories = Category.Cat7;
				f.CollisionFilter.CollidesWith = Category.Cat1;
			}

			startPosition = position;
			Type = gemType;
			switch (gemType)
			{
				case GemType.PowerUp:
					// PowerUp is worth 1000, Ablaze 1, and every other type 100.
					PointValue = 1000;
					break;
				case GemType.Ablaze:
					PointValue = 1;
					break;
				default:
					PointValue = 100;
					break;
			}
		}

		public GemType Type { get; private set; }

		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

			// The velocity sin(t)/10 stays within ±0.1 units per second. Integrated over time, it
			// moves the gem 0.1 units either side of its centre of motion and repeats every 2π ≈
			// 6.3 seconds of game time.
			Vector2 newVelocity = new Vector2(0, ((float)Math.Sin(gameTime.TotalGameTime.TotalSeconds)/10F));
			Body.LinearVelocity = newVelocity;
			previousVelocity = newVelocity;
		}
	}
}
