/*
 * Maps game-model units to pixels on a 1280 by 720 screen at 64 pixels per unit, scaled by 0.85,
 * with Y flipped while IsYAxisInverted is set and a margin added on each axis.
 */
using Microsoft.Xna.Framework;

namespace FreezeEverything.Game
{
    public static class ScreenConverter
    {
        public static int ScreenWidth = 1280;
        public static int ScreenHeight = 720;

        public static bool IsYAxisInverted = true;

        public const float PixelWidthRatio = 64.0f;
        public const float PixelHeightRatio = 64.0f;
        public const float Scale = .85f;
        public const float HorizontalOffsetPercent = 7.5f / 100.0f;
        public const float VerticalOffsetPercent = 7.5f / 100.0f;

        /// <summary>
        /// Computed once when the class initializes: 1280 * 0.075 - 4 = 92 and 720 * 0.075 = 54.
        /// Later changes to ScreenWidth or ScreenHeight do not update them.
        /// </summary>
        private static float horizontalPixelOffset = ScreenWidth * HorizontalOffsetPercent - 4;
        private static float verticalPixelOffset = ScreenHeight * VerticalOffsetPercent;

        /// <summary>
        /// Scales a length only, with no flip or offset: 2 units give 2 * 64 * 0.85 = 108.8 pixels.
        /// </summary>
        public static float UnitsToPixels(float modelValue)
        {
            return modelValue * PixelWidthRatio * Scale;
        }

        /// <summary>
        /// With inversion on, (1, 1) becomes (64, 720 - 64 = 656), scales to (54.4, 557.6), then
        /// shifts to (146.4, 611.6).
        /// </summary>
        public static Vector2 UnitsToPixels(Vector2 modelPosition)
        {
            modelPosition.X = modelPosition.X * PixelWidthRatio;

            if (IsYAxisInverted)
            {
                modelPosition.Y = ScreenHeight - modelPosition.Y * PixelHeightRatio;
            }
            else
            {
                modelPosition.Y = modelPosition.Y * PixelHeightRatio;
            }

            modelPosition *= Scale;

            modelPosition.X += horizontalPixelOffset;
            modelPosition.Y += verticalPixelOffset;

            return modelPosition;
        }

        public static Vector2 PixelsToUnits(Vector2 screenPosition)
        {
            Vector2 modelSpacePosition = screenPosition;
            modelSpacePosition.X /= PixelWidthRatio;
            modelSpacePosition.Y /= PixelHeightRatio;

            return modelSpacePosition;
        }
    }
}
