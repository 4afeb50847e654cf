/*
 * A background layer whose screen position follows a target model: the target's position is
 * converted to pixels, scaled on each axis and then shifted by a fixed offset.
 */
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace FreezeEverything.Game
{
    class ParallaxLayer : Layer
    {
        public ParallaxLayer(
          ContentManager content,
          SpriteBatch spriteBatch,
          string texturePath
        )
            : base(content, spriteBatch, texturePath)
        {
            this.PositionOffset = Vector2.Zero;
            this.RelativeX = 1f;
            this.RelativeY = 1f;


        }

        public IModelable Target {get;set;}

        public float RelativeX { get; set; }

        public float RelativeY { get; set; }

        public Vector2 PositionOffset { get; set; }

        public override Vector2 ScreenPosition
        {
            get {
                // With no target the position is just PositionOffset. For example, a target at
                // pixel (400, 200) with RelativeX 0.5, RelativeY 1 and offset (10, 0) gives (210,
                // 200); the constructor defaults of 1, 1 and zero make the layer track the target
                // exactly.
                Vector2 position = (Target == null) ? Vector2.Zero : ScreenConverter.UnitsToPixels(this.Target.Position);

                float x = (position.X * RelativeX) + PositionOffset.X;
                float y = (position.Y * RelativeY) + PositionOffset.Y;

                return new Vector2(x, y);
            }
        }
    }
}
