/*
 * Draws an ice block's texture at the model's position and rotation, and fades it out over the
 * last second of the block's MaxLifeTime.
 */
using System;
using System.Linq;
using FreezeEverything.Actors.Props;
using Microsoft.Xna.Framework;
using FreezeEverything.Model;
using FreezeEverything.View;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.Actors.Enemies;
using FreezeEverything.Game;

namespace FreezeEverything.Actors.Props
{
    class IceBlockSprite : ModelSprite
    {
        Texture2D IceBlockTexture;
        IceBlock IceBlockModel;
        static Random random = new Random(8229294);

        public IceBlockSprite(ContentManager contentManager, SpriteBatch spriteBatch)
            : base(contentManager, spriteBatch)
        {
            Depth = 0.1f;
        }

        public override IModelable Model
        {
            get
            {
                return IceBlockModel;
            }
            set
            {
                IceBlockModel = (IceBlock)value;
            }
        }

        public override void Load()
        {
            base.Load();
            string imgPath = "Sprites/BlockLone";
            
            IceBlockTexture = content.Load<Texture2D>(imgPath);
        }

        public override void Draw(GameTime gameTime)
        {
            // Opacity is the remaining lifetime capped at 1: at 2 s it is min(3, 1) = 1, at 4.5 s
            // it is 0.5.
            float lifeTimeOpacity = Math.Min((float)(IceBlock.MaxLifeTime.TotalSeconds - IceBlockModel.LifeTime.TotalSeconds), 1f);

            Color c = Color.White;
            c *= lifeTimeOpacity;

            // The origin is (48, 48) in texture pixels and the texture is drawn at 0.85 scale.
            spriteBatch.Draw(this.IceBlockTexture, this.ScreenPosition, null, c, this.Model.Rotation, new Vector2(48f, 48f), 0.85f, SpriteEffects.None, Depth);
            base.Draw(gameTime);
        }
    }
}
