/*
 * Draws an ice cube model. Load picks the texture named after the cube's IceType, and Draw scales
 * it by CubeScale and fades it over the last second of IceCube.MaxLifeTime. Model must be set to
 * an IceCube before Load.
 */
using System;
using FreezeEverything.View;
using FreezeEverything.Model;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace FreezeEverything.Actors.Props
{
    class IceCubeSprite : ModelSprite
    {
        private static Random random = new Random(777779);
        
        Texture2D iceCubeTexture;
        IceCube iceCubeModel;

        public IceCubeSprite(ContentManager contentManager, SpriteBatch spriteBatch)
            : base(contentManager, spriteBatch)
        {
            Depth = 0.1f;
        }

        public override IModelable Model
        {
            get
            {
                return iceCubeModel;
            }
            set
            {
                // Any model that is not an IceCube throws InvalidCastException here.
                iceCubeModel = (IceCube)value;
            }
        }

        public override void Load()
        {
            base.Load();

            // For example, an IceType that formats as 2 loads Sprites/IceCube/Cube2.
            string iceCubeFile = String.Format("Sprites/IceCube/Cube{0}", iceCubeModel.IceType);
            iceCubeTexture = content.Load<Texture2D>(iceCubeFile);
        }


        public override void Draw(GameTime gameTime)
        {
            double transitionAlpha = Math.Min(IceCube.MaxLifeTime.TotalSeconds - iceCubeModel.LifeTime.TotalSeconds, 1.0);
            Color drawColor = Color.White;
            drawColor *= (float)transitionAlpha;

            // The origin grows with scale at 8 + 8·scale on each axis, so scale 1 gives (16, 16)
            // and scale 2 gives (24, 24).
            Vector2 origin = new Vector2(8f + 8f * iceCubeModel.CubeScale, 8f + 8f * iceCubeModel.CubeScale);
            spriteBatch.Draw(iceCubeTexture,
                             ScreenPosition,
                             null,
                             drawColor,
                             Model.Rotation,
                             origin,
                             iceCubeModel.CubeScale,
                             SpriteEffects.None,
                             Depth);
            

            base.Draw(gameTime);
        }
    }
}
