/*
 * Draws one body-part fragment of a defeated enemy. Load maps the model's BitsType, from 1 to 7,
 * to a texture under the PointBlankBaddie sprite folder, and Draw fades that texture out using the
 * ice cube lifetime limit. Model must be set to a BaddieBits before Load runs, because Load reads
 * BitsType from it.
 */
using System;
using FreezeEverything.View;
using FreezeEverything.Model;
using FreezeEverything.Actors.Enemies;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace FreezeEverything.Actors.Props
{
    class BaddieBitsSprite : ModelSprite
    {

        Texture2D baddieBitTexture;
        BaddieBits baddieBitModel;

        public BaddieBitsSprite(ContentManager contentManager, SpriteBatch spriteBatch)
            : base(contentManager, spriteBatch)
        {
            // This fixed layer depth is passed to SpriteBatch.Draw, and it matches the ice cube
            // and shell sprites.
            Depth = 0.1f;
        }

        public override IModelable Model
        {
            get
            {
                return baddieBitModel;
            }
            set
            {
                // Any model that is not a BaddieBits throws InvalidCastException here.
                baddieBitModel = (BaddieBits)value;
            }
        }

        public override void Load()
        {
            base.Load();

            string baddieBitType;

            // A BitsType outside 1 to 7 throws, so the model must only produce values in that
            // range.
            switch (baddieBitModel.BitsType) 
            {
                case 1: baddieBitType = "HeadBB"; break;
                case 2: baddieBitType = "Arm1BB"; break;
                case 3: baddieBitType = "TorsoBB"; break;
                case 4: baddieBitType = "Arm2BB"; break;
                case 5: baddieBitType = "Leg2BB"; break;
                case 6: baddieBitType = "Leg1BB"; break;
                case 7: baddieBitType = "TailBB"; break;
                default:
                    throw new NotImplementedException("Invalid baddie bit.");
            }

            string baddieBitFile = String.Format("Sprites/MonsterA/PointBlankBaddie/{0}", baddieBitType);
            baddieBitTexture = content.Load<Texture2D>(baddieBitFile);
        }


        public override void Draw(GameTime gameTime)
        {
            // Alpha stays at 1 until the last second before IceCube.MaxLifeTime and then falls
            // linearly; for example, 0.25 s remaining gives 0.25 opacity.
            double transitionAlpha = Math.Min(IceCube.MaxLifeTime.TotalSeconds - baddieBitModel.LifeTime.TotalSeconds, 1.0);
            Color drawColor = Color.White;
            // Multiplying White by alpha scales all four channels, which gives a premultiplied
            // fade.
            drawColor *= (float)transitionAlpha;

            // Both rotation and placement pivot on pixel (45, 45) of the texture.
            Vector2 origin = new Vector2(45f, 45f);
            spriteBatch.Draw(baddieBitTexture,
                             ScreenPosition,
                             null,
                             drawColor,
                             Model.Rotation,
                             origin,
                             1f,
                             SpriteEffects.None,
                             Depth);
            

            base.Draw(gameTime);
        }
    }
}
