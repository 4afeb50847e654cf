/*
 * Draws a fish projectile using a pair of textures chosen by the owner's player type. Each frame
 * it shows the fish animation while the projectile is active in physics and the rot animation once
 * it is not, at the model's screen position and rotation. Model must be a FishProjectile and set
 * before Load, and Load must run before Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.View;
using FreezeEverything.Game;
using FreezeEverything.Model;

namespace FreezeEverything.Actors.Projectiles
{
    class FishSprite : ModelSprite
    {
        Animation fishAnimation;
        Animation rotAnimation;
        AnimationPlayer animPlayer;
        FishProjectile fishModel;

        public FishSprite(ContentManager contentManager, SpriteBatch spriteBatch)
            : base(contentManager, spriteBatch)
        {
            Depth = 0.05f;
        }

        /// <summary>
        /// Overrides the base property so the model lives in the typed fishModel field.
        /// ScreenPosition in the base reads this virtual property, so it still finds the fish.
        /// Setting anything other than a FishProjectile throws InvalidCastException from the cast.
        /// </summary>
        override public IModelable Model
        {
            get
            {
                return fishModel;
            }
            set
            {
                fishModel = (FishProjectile)value;
            }
        }

        public override void Load()
        {
            base.Load();
            // Reads the owner from the model, so a Load before Model is set fails here; the
            // resulting path picks "Sprites/<path>/Fish" and "Sprites/<path>/FishRot".
            string playerPath = PlayerDataStore.Get(fishModel.OwnerType).Path;
            fishAnimation = new Animation(content.Load<Texture2D>("Sprites/" + playerPath + "/Fish"), 0.1f, true);
            rotAnimation = new Animation(content.Load<Texture2D>("Sprites/" + playerPath + "/FishRot"), 1.0f, false);
            fishAnimation.Offset = new Vector2(56, 56);
            // Both animations get the same offset, so switching between them keeps the sprite
            // anchored at one point.
            rotAnimation.Offset = new Vector2(56, 56);
        }
        public override void Unload()
        {
            base.Unload();
        }
        public override void Draw(GameTime gameTime)
        {
            // Runs the base loaded check first, so an unloaded sprite throws before anything is
            // drawn.
            base.Draw(gameTime);
            if (fishModel.IsActiveInPhysics)
            {
                animPlayer.PlayAnimation(fishAnimation);
            }
            else
            {
                animPlayer.PlayAnimation(rotAnimation);
            }
            animPlayer.Draw(gameTime, spriteBatch, ScreenPosition, fishModel.Rotation, SpriteEffects.None, Depth);
        }

    }
}
