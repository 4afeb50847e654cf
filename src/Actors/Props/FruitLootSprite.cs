/*
 * Draws a dropped fruit as a static texture. Which texture is used depends on both the player type
 * and the fruit type stored on the FruitLoot model, which must be assigned before Load.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.View;
using FreezeEverything.Model;

namespace FreezeEverything.Actors.Props
{
    class FruitLootSprite : ModelSprite
    {
        private Texture2D fruitTexture;
        private FruitLoot fruitModel;

        public FruitLootSprite(ContentManager contentManager, SpriteBatch spriteBatch)
            : base(contentManager, spriteBatch)
        {
            Depth = 0.1f;
        }

        public override IModelable Model
        {
            get
            {
                return fruitModel;
            }
            set
            {
                fruitModel = (FruitLoot)value;
            }
        }
        public override void Load()
        {
            base.Load();
            string path;
            // Ferni and Glaci use numbered assets built from the enum's integer value: a FruitType
            // whose value is 3 loads "Sprites/Fruits/Snack3" for Ferni or "Sprites/Fruits/Treat3"
            // for Glaci. Esko and any other player use one named asset per fruit.
            switch (fruitModel.PlayerType)
            {
                case PlayerType.Ferni:
                    path = "Sprites/Fruits/Snack" + (int)fruitModel.FruitType;
                    break;
                case PlayerType.Glaci:
                    path = "Sprites/Fruits/Treat" + (int)fruitModel.FruitType;
                    break;
                case PlayerType.Esko:
                default:
                    switch (fruitModel.FruitType)
                    {
                        case FruitType.Bannana:
                            path = "Sprites/Fruits/Banana";
                break;
                        case FruitType.Cherry:
                            path="Sprites/Fruits/Cherry";
                break;
                        case FruitType.Grapes:
                            path="Sprites/Fruits/Grapes";
                break;
                        case FruitType.GreenApple:
                            path="Sprites/Fruits/GreenApple";
                break;
                        case FruitType.Peach:
                            path="Sprites/Fruits/Peach";
                break;
                        case FruitType.Pear:
                            path="Sprites/Fruits/Pear";
                break;
                        case FruitType.RedApple:
                        // RedApple and any FruitType not listed above fall back to the RedApple
                        // texture, so path is always assigned before loading.
                        default:
                            path="Sprites/Fruits/RedApple";
                break;
                    }
                    break;
            }
            fruitTexture = content.Load<Texture2D>(path);
        }

        public override void Draw(GameTime gameTime)
        {
            // The texture pixel at 16,16 is placed on ScreenPosition and the image is scaled to
            // 0.7, unrotated; this draw happens before base.Draw.
            spriteBatch.Draw(fruitTexture, ScreenPosition, null, Color.White,
                0, new Vector2(16, 16), 0.7f, SpriteEffects.None, Depth);
            base.Draw(gameTime);
        }
    }
}
