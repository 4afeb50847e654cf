using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace FreezeEverything
{
	struct Circle
	{
		public Vector2 Center;
		public float Radius;

		public Circle(Vector2 position, float radius)
		{
			this.Center = position;
			this.Radius = radius;
		}

		public bool Intersects(Rectangle rectangle)
		{
			// Clamping the centre onto the rectangle gives the rectangle's nearest point.
			Vector2 v = new Vector2(MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right),
									MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));

			Vector2 distVect = Center - v;
			float distSq = distVect.LengthSquared();
			// When the centre lies on or inside the rectangle the distance is 0. Exact touching
			// returns false.
			return (distSq < Radius * Radius);
		}
	}
}
