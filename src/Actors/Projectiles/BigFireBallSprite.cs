/*
 * Draws a large fireball as a particle trail tied to a BigFireBall model. Assigning Model casts
 * the value to BigFireBall and registers onUpdate as its OnUpdate callback, so particles are
 * emitted at the model's position while it is active in game. Load must run before any update or
 * draw reaches the sprite, because it creates the particle effect that both paths use. The
 * Renderer passed in at construction does the particle rendering in Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.Model;
using FreezeEverything.View;
using EnhancedPlatformer;
using FreezeEverything.Game;
using FreezeEverything.Actors.Enemies;
using FreezeEverything.Actors;
using ProjectMercury;
using ProjectMercury.Renderers;

namespace FreezeEverything.Actors.Projectiles
{
    class BigFireBallSprite : ModelSprite
    {
        Animation mfbAnimation;
        Animation rotAnimation;
        AnimationPlayer animPlayer;
        BigFireBall mfbModel;
        BossSprite.BossType ownrType;
        ParticleEffect pEffect;
        Renderer particleRenderer;

        /// <summary>
        /// The owner type is kept for Load's per-boss choice, and the renderer comes from the
        /// caller rather than being created here.
        /// </summary>
        public BigFireBallSprite(ContentManager contentManager, SpriteBatch spriteBatch, Renderer rendr, BossSprite.BossType ownerType)
            : base(contentManager, spriteBatch)
        {
            Depth = 0.05f;
            this.ownrType = ownerType;
            this.particleRenderer = rendr;
        }

        public override IModelable Model
        {
            get
            {
                return mfbModel;
            }
            set
            {
                // A model that is not a BigFireBall throws InvalidCastException here.
                mfbModel = (BigFireBall)value;
                mfbModel.OnUpdate = onUpdate;
            }
        }

        public override void Load()
        {
            base.Load();
            string myFolder, suffix;
            switch(ownrType)
            {
                case BossSprite.BossType.GhostBaddie:
                    myFolder = "GhostBaddie";
                    suffix = "GB";
                    break;

                case BossSprite.BossType.DeerBoss:
                    myFolder = "DeerBoss";
                    suffix = "DB";
                    break;

                case BossSprite.BossType.KingBaddie:
                default:
                    myFolder = "Boss";
                    suffix = "K";
                    break;
            }

            // The effect goes through LoadContent and then Initialise before the first Trigger can
            // reach it.
            pEffect = content.Load<ParticleEffect>("Effects/fireball");
            pEffect.LoadContent(content);
            pEffect.Initialise();
        }

        public override void Unload()
        {
            base.Unload();
        }

        void onUpdate(GameTime gameTime)
        {
            if (mfbModel.IsActiveInGame)
            {
                // Model positions are in world units, but the emitter is triggered in pixels.
                pEffect.Trigger(ScreenConverter.UnitsToPixels(this.mfbModel.Position));
            }
            // The effect is updated on every call, active or not, so particles already emitted
            // keep moving after the model stops emitting.
            pEffect.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            particleRenderer.RenderEffect(this.pEffect);
        }
    }
}
