/*
 * Draws one whole texture as a background layer at a screen position, with a scale and a tint.
 * Load must run before Draw, because Load fills the texture. Unload nulls the content manager and
 * sprite batch, so Draw and Load have nothing to use after it.
 */
using FreezeEverything.View;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace FreezeEverything
{
    class Layer : IRenderable
    {
        protected string texturePath;
        protected Texture2D texture;
        protected ContentManager content;
        protected SpriteBatch spriteBatch;

        public Color LayerColor = Color.White;

        public Layer(ContentManager content, SpriteBatch spriteBatch, string texturePath)
        {
            this.content = content;
            this.spriteBatch = spriteBatch;
            this.texturePath = texturePath;

            Scale = Vector2.One;
        }

        public Vector2 Scale { get; set; }

        public bool IsLoaded { get; protected set; }

        public float Depth
        {
            get
            {
                return 0f;
            }
        }

        public virtual Vector2 ScreenPosition { get; protected set; }

        public virtual void Load()
        {
            texture = content.Load<Texture2D>(texturePath);
            IsLoaded = true;
        }

        public virtual void Unload()
        {
            IsLoaded = false;
            content = null;
            spriteBatch = null;
        }

        public virtual void Draw(GameTime gameTime)
        {
            Draw(gameTime, 1f);
        }

        public virtual void Draw(GameTime gameTime, float currentAlpha)
        {
            // Multiplying a colour by alpha scales all four channels, so an alpha of 0.5 halves
            // red, green, blue and alpha alike.
            Color tint = LayerColor * currentAlpha;

            // A null source rectangle draws the full texture; the layer depth is always 0,
            // matching Depth.
            spriteBatch.Draw(texture, ScreenPosition, null, tint, 0f, Vector2.Zero, Scale, SpriteEffects.None, 0f);
        }
    }
}
