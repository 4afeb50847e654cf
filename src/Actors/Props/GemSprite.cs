/*
 * Draws a gem or gold nugget as one tinted texture, scaled around its centre. The tint is fixed
 * when the model is assigned, and an override colour passed to the constructor takes precedence.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.View;
using FreezeEverything.Model;

namespace FreezeEverything.Actors.Props
{
    class GemSprite : ModelSprite
    {
        private Gem gemModel;
        private Texture2D texture;
        private Vector2 origin;
        private Color color;
        private Color? ovColor;
        public GemSprite(ContentManager contentManager, SpriteBatch spriteBatch, Color? overrdeColor)
            : base(contentManager, spriteBatch)
        {
            Depth = 0.4f;
            ovColor = overrdeColor;
        }

        public override IModelable Model
        {
            get
            {
                return gemModel;
            }
            set
            {
                gemModel = (Gem)value;

                // PowerUp is DodgerBlue, Ablaze is Violet, GoldNugget is White (untinted), and
                // every other type is PowderBlue.
                color = gemModel.Type == GemType.PowerUp ? Color.DodgerBlue :
                    gemModel.Type == GemType.Ablaze ? Color.Violet :
                    gemModel.Type == GemType.GoldNugget ? Color.White : Color.PowderBlue;
                // ovColor is set in the constructor, before any model can be assigned, so a
                // non-null override always replaces the type colour.
                if (ovColor != null)
                {
                    color = ovColor.Value;
                }
            }
        }
        public override void Load()
        {
            base.Load();
            if (gemModel.Type == GemType.GoldNugget)
            {
                texture = content.Load<Texture2D>("Sprites/Gold");
            }
            else
            {
                texture = content.Load<Texture2D>("Sprites/Gem");
            }
            // Using the texture centre as origin keeps the 0.85 scaling centred on ScreenPosition;
            // for example, a 32x20 texture gets origin 16,10.
            origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);
        }

        public override void Unload()
        {
            base.Unload();
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Draw(texture, ScreenPosition, null, color,
                0, origin, 0.85f, SpriteEffects.None, Depth);
            base.Draw(gameTime);
        }
    }
}
