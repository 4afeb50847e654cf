/*
 * Sprite helpers that use a graphics device stored by SetGraphicsDevice, which must be called
 * before ClipTexture can create a texture. ClipTexture sizes a new texture to a polygon's bounding
 * box at 64 pixels per unit and tests each pixel against the polygon. BlendColors mixes two
 * colours by a clamped fraction and returns a premultiplied result.
 */
using System;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Linq;

namespace FreezeEverything.View
{
    static class SpriteUtils
    {
        static GraphicsDevice graphicsDevice;

        public static Texture2D ClipTexture(uint[] textureData, Vector2 spriteOffset, Vertices vertices)
        {
            // The identity rotation means the transform only moves points by spriteOffset.
            Mat22 rotation = new Mat22(1, 0, 0, 1);
            Transform xf = new Transform(ref spriteOffset, ref rotation);

            float minX = vertices.Min(vx => vx.X);
            float maxX = vertices.Max(vx => vx.X);
            float maxY = vertices.Max(vx => vx.Y);
            float minY = vertices.Min(vx => vx.Y);

            float width = maxX - minX;
            float height = maxY - minY;

            // The scale is 64 pixels per unit; for example, a polygon spanning 0.5 by 0.3 units
            // gives a 32 by 20 texture, since 19.2 rounds up to 20.
            int newWidth = (int)Math.Ceiling(width * 64f);
            int newHeight = (int)Math.Ceiling(height * 64f);

            uint[] newTextureData = new uint[newWidth * newHeight];

            for(int x = 0; x < newWidth; x++)
            {
                for (int y = 0; y < newHeight; y++)
                {
                    // Converts the pixel index back to model units at the same 64 pixels per unit.
                    Vector2 testPoint = new Vector2(x / 64f, y / 64f);
                    PolygonShape shape = new PolygonShape(vertices, 0f);
                    if (shape.TestPoint(ref xf, ref testPoint))
                    {
                    }
                }
            }

            Texture2D output = new Texture2D(graphicsDevice, newWidth, newHeight);

            return output;
        }

        internal static void SetGraphicsDevice(GraphicsDevice graphicsDevice)
        {
            SpriteUtils.graphicsDevice = graphicsDevice;
        }


        public static Color BlendColors(Color baseColor, Color targetColor, float transitionPercentage)
        {
            // transitionPercentage is the weight of baseColor, so 1 returns baseColor and 0
            // returns targetColor; values outside 0 to 1 are clamped first.
            transitionPercentage = MathUtils.Clamp(transitionPercentage, 0f, 1f);
            float  otherTransitionPercentage = 1 - transitionPercentage;
            float  targetAlpha = baseColor.A * transitionPercentage + targetColor.A * otherTransitionPercentage;
            // Channels are multiplied by the blended alpha, giving premultiplied colour; both are on
            // the 0-255 scale, so the product is brought back to 0-1 for the float constructor.
            float  r = (baseColor.R * transitionPercentage + targetColor.R * otherTransitionPercentage) * targetAlpha;
            float  g = (baseColor.G * transitionPercentage + targetColor.G * otherTransitionPercentage) * targetAlpha;
            float  b = (baseColor.B * transitionPercentage + targetColor.B * otherTransitionPercentage) * targetAlpha;

            // For example, blending opaque white with transparent black at 0.5 gives alpha 127.5
            // and each channel 127.5 × 127.5 / 65025 = 0.25, with alpha 0.5.
            return new Color(r / 65025f, g / 65025f, b / 65025f, targetAlpha / 255f);

        }


    }
}
