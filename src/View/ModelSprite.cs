/*
 * Base sprite that ties a model to a content manager and sprite batch. Load loads the cross
 * texture and sets the loaded flag. Draw(gameTime) forwards full alpha to the two-argument Draw,
 * which only enforces that flag. FishSprite therefore calls the base Load and Draw before its own
 * work. Unload clears the flag and drops both references.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.Model;
using FreezeEverything.Game;

namespace FreezeEverything.View
{
    class ModelSprite : IRenderable
    {
        protected Texture2D crossTexture;
        protected ContentManager content;
        protected SpriteBatch spriteBatch;

        public ModelSprite(ContentManager contentManager, SpriteBatch spriteBatch)
        {
            this.content = contentManager;
            this.spriteBatch = spriteBatch;
        }

        IModelable model;
        public virtual IModelable Model
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
            }
        }

        bool isLoaded;
        public bool IsLoaded { get { return isLoaded; } private set { isLoaded = value; } }

        float depth;
        public float Depth { get { return depth; } set { depth = value; } }

        public Vector2 ScreenPosition
        {
            // Reads the virtual Model, so a subclass keeping its own typed model still supplies
            // the position; Model must be set before this is read.
            get { return ScreenConverter.UnitsToPixels(Model.Position); }
        }
        public virtual void Load()
        {
            crossTexture = content.Load<Texture2D>("Backgrounds/cross");
            IsLoaded = true;
        }
        public virtual void Unload()
        {
            IsLoaded = false;
            // With content cleared, Load cannot run again on this instance.
            content = null;
            spriteBatch = null;
        }
        public virtual void Draw(GameTime gameTime)
        {
            Draw(gameTime, 1.0f);
        }
        public virtual void Draw(GameTime gameTime, float currentAlpha)
        {
            // Drawing before Load or after Unload throws here.
            if (!IsLoaded)
            {
                throw new System.InvalidOperationException("Cannot render the object because it is not loaded.");
            }
        }
    }
}
