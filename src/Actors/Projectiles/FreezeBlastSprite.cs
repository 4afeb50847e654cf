/*
 * Draws a FreezeBlast model as the blast animation of its owner's player type, taken from that
 * player's sprite folder. Load reads OwnerType, so Model must be assigned first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.View;
using FreezeEverything.Model;
using FreezeEverything.Game;

namespace FreezeEverything.Actors.Projectiles
{
    class FreezeBlastSprite : ModelSprite
    {
        private Animation blastAnimation;
        private AnimationPlayer sprite;
        private FreezeBlast freezeBlastModel;

        public FreezeBlastSprite(ContentManager contentManager, SpriteBatch spriteBatch)
            : base(contentManager, spriteBatch)
        {
            Depth = 0.05f;
        }

        public override IModelable Model
        {
            get
            {
                return freezeBlastModel;
            }
            set
            {
                // The cast throws InvalidCastException if any other IModelable is assigned.
                freezeBlastModel = (FreezeBlast)value;
            }
        }
        public override void Load()
        {
            base.Load();
            string path = PlayerDataStore.Get(freezeBlastModel.OwnerType).Path;
            blastAnimation = new Animation(content.Load<Texture2D>("Sprites/" + path + "/Blast"), 0.1f, false);
        }

        public override void Unload()
        {
            base.Unload();
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            // Moving right (X > 0) flips the sprite; zero or leftward velocity draws it unflipped.
            SpriteEffects flip = freezeBlastModel.Body.LinearVelocity.X > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            sprite.PlayAnimation(blastAnimation);
            sprite.Draw(gameTime, spriteBatch, ScreenPosition, Model.Rotation, flip, Depth);
        }

    }
}
