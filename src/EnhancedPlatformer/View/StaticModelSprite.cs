/*
 * Draws one texture as a looping animation at the model's screen position. The constructors chain
 * from the five-argument form down to the base, so origin and frame time are overridden only when
 * supplied. Load builds the animation and, when no origin was set by hand, centres it on the
 * texture. Draw passes the same animation to the player every frame, which AnimationPlayer
 * ignores, so playback continues instead of restarting.
 */
using FreezeEverything;
using FreezeEverything.Actors;
using FreezeEverything.Model;
using FreezeEverything.View;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace EnhancedPlatformer.View
{
    class StaticModelSprite : ModelSprite
    {
        private string texturePath;
        private Animation exitAnimation;
        private AnimationPlayer animPlayer;
        private Texture2D texture;
        private Vector2 origin;
        private bool originSetManually = false;
        private float frameTime = 0.25F;

        public StaticModelSprite(ContentManager content, SpriteBatch spriteBatch, string texture, Vector2 origin, float frameTime)
            : this(content, spriteBatch, texture, origin)
        {
            this.frameTime = frameTime;
        }

        public StaticModelSprite(ContentManager content, SpriteBatch spriteBatch, string texture)
            : base(content, spriteBatch)
        {
            this.texturePath = texture;
            this.Depth = 0.5F;
        }

        public StaticModelSprite(ContentManager content, SpriteBatch spriteBatch, string texture, Vector2 origin)
            : this(content, spriteBatch, texture)
        {
            this.origin = origin;
            originSetManually = true;
        }

        public override void Load()
        {
            texture = content.Load<Texture2D>(texturePath);
            // Without a manual origin this passes the zero vector, which is corrected just below.
            exitAnimation = new Animation(texture, frameTime, true, origin);
            if (!originSetManually)
            {
                // The halves use integer division, so a 65×40 texture gives (32, 20).
                origin = new Vector2(texture.Width / 2, texture.Height / 2);
                exitAnimation.Offset = origin;
            }
            base.Load();
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            animPlayer.PlayAnimation(exitAnimation);
            // animPlayer is a struct field, so these calls update its stored frame timer in place
            // rather than a copy.
            animPlayer.Draw(gameTime, spriteBatch, ScreenPosition, 0F, SpriteEffects.None, Depth);
        }
    }
}
