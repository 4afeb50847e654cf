/*
 * Axis-aligned rectangle in a y-up coordinate space, where X and Y hold the top-left corner.
 * Bottom and Center subtract the height because y grows upward.
 */
using Microsoft.Xna.Framework;

namespace FreezeEverything.Game
{
    public struct Rect
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;

        public Rect(float x, float y, float width, float height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
        }

        public Rect(float width, float height, Vector2 center)
        {
            this.X = center.X - width / 2;
            // For example, width 4 and height 2 around (10, 10) store X = 8 and Y = 11, which
            // gives Left 8, Right 12, Bottom 10 and Center (10, 10).
            this.Y = center.Y + height / 2; // y is flipped vertically
            this.Width = width;
            this.Height = height;
        }

        public float Left
        {
            get
            {
                return this.X;
            }
        }
        public float Top
        {
            get
            {
                return this.Y;
            }
        }
        public float Right
        {
            get
            {
                return this.X + this.Width;
            }
        }
        public float Bottom
        {
            get
            {
                return this.Y - this.Height;
            }
        }

        public Vector2 Center
        {
            get
            {
                return new Vector2(X + Width / 2, Y - Height / 2);
            }
        }
    }
}
