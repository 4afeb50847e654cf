/*
 * Draws one level tile as a textured sprite. Load picks a texture from the tile model's level type
 * and collision, and Draw renders it at the sprite's screen position, faded by a shared level-wide
 * alpha. Model must hold a Tile before Load runs, and Load must run before Draw so the texture
 * exists.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FreezeEverything;
using FreezeEverything.Game;

namespace FreezeEverything.View.Level
{
    class TileSprite : ModelSprite
    {
        Texture2D texture;

        public Color TileColor { get; set; }

        int xPosition = 0;
        int yPosition = 0;

        /// <summary>
        /// Draw origin in pixels, so the texture is placed around ScreenPosition rather than by its
        /// top-left corner.
        /// </summary>
        Vector2 half = Vector2.Zero;

        public TileSprite(ContentManager contentManager, SpriteBatch spriteBatch, int xPos, int yPos) : base(contentManager, spriteBatch)
        {
            xPosition = xPos;
            yPosition = yPos;

            this.Depth = 1.0f;

            this.TileColor = Color.White;

            half = new Vector2(ScreenConverter.UnitsToPixels(0.5f), ScreenConverter.UnitsToPixels(0.375f));
        }

        public override void Load()
        {
            Tile tile = this.Model as Tile;

            string levelType;

            // Each level type maps to a one-letter asset prefix, and any unlisted type falls back
            // to the same prefix as RedLevel.
            switch (tile.LevelType)
            {
                case LevelType.GreenLevel:
                    levelType = "G";
                    break;
                case LevelType.YellowLevel:
                    levelType = "Y";
                    break;
                case LevelType.OrangeLevel:
                    levelType = "O";
                    break;
                case LevelType.IndigoLevel:
                    levelType = "I";
                    break;
                case LevelType.BlueLevel:
                    levelType = "B";
                    break;
                case LevelType.VioletLevel:
                    levelType = "V";
                    break;
                case LevelType.RedLevel:
                    levelType = "R";
                    break;
                case LevelType.BonusLevel:
                    levelType = "N";
                    break;
                case LevelType.BossLevel:
                    levelType = "M";
                    break;
                case LevelType.ForestLevel:
                    levelType = "H";
                    break;
                default:
                    levelType = "R";
                    break;
            }

            string collision = tile.Collision == TileCollision.Impassable ? "x" : string.Empty;

            // For example, a green impassable tile loads "Tiles/Gblockx" and a passable one loads
            // "Tiles/Gblock".
            string asset = string.Format("Tiles/{0}block{1}", levelType, collision);

            this.texture = content.Load<Texture2D>(asset);

            base.Load();
        }

        public override void Unload()
        {
            base.Unload();
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Multiplying by the level-wide alpha fades all tiles together, and at an alpha of 0
            // the tile is fully transparent.
            Color color = TileColor * global::FreezeEverything.Level.CurrentAlpha;

            // A scale of 0.85 draws the texture at 85 percent of its size around the half origin.
            this.spriteBatch.Draw(this.texture, this.ScreenPosition, null, color, 0.0f, this.half, 0.85f, SpriteEffects.None, 0.0f);
        }
    }
}
