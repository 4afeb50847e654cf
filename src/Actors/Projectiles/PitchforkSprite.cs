/*
 * Draws a boss's pitchfork projectile. The texture is chosen by the BossType given to the
 * constructor, and the sprite is mirrored to match the direction the model is moving.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.View;
using FreezeEverything.Model;
using static FreezeEverything.Actors.Enemies.BossSprite;

namespace FreezeEverything.Actors.Projectiles
{
    class PitchforkSprite : ModelSprite
    {
        private Animation pfAnimation;
        private AnimationPlayer animPlayer;
        private Pitchfork pfModel;
        private BossType OwnerType;

        public PitchforkSprite(ContentManager contentManager, SpriteBatch spriteBatch, BossType ownerType)
            : base(contentManager, spriteBatch)
        {
            Depth = 0.05f;
            OwnerType =ownerType;
        }

        public override IModelable Model
        {
            get
            {
                return pfModel;
            }
            set
            {
                // The cast throws InvalidCastException for any other model type.
                pfModel = (Pitchfork)value;
            }
        }
        public override void Load()
        {
            base.Load();
            var path = "";
            var letter = "";
            // Folder and suffix pair per boss: DeerBoss loads "Sprites/DeerBoss/AuraPitchForkDB",
            // GhostBaddie loads "Sprites/GhostBaddie/AuraPitchForkGB", and KingBaddie or any other
            // value loads "Sprites/Boss/AuraPitchForkK".
            switch (OwnerType)
            {
                case BossType.DeerBoss:
                    path = "DeerBoss";
                    letter = "DB";
                    break;
                case BossType.GhostBaddie:
                    path = "GhostBaddie";
                    letter = "GB";
                    break;
                case BossType.KingBaddie:
                default:
                    path = "Boss";
                    letter = "K";
                    break;
            }

            pfAnimation = new Animation(content.Load<Texture2D>("Sprites/"+path+"/AuraPitchFork"+letter), 0.1f, true);
            // A fixed 72,72 offset is set on the animation, whatever the texture loaded.
            pfAnimation.Offset=new Vector2(72,72);
        }

        public override void Unload()
        {
            base.Unload();
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            animPlayer.PlayAnimation(pfAnimation);
            // Positive X velocity flips the sprite horizontally; zero or negative velocity leaves
            // it as drawn.
            SpriteEffects flip = pfModel.Body.LinearVelocity.X > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            animPlayer.Draw(gameTime, spriteBatch, ScreenPosition,    pfModel.Rotation, flip, Depth);
        }
    }
}
