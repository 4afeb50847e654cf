/*
 * Renders a boss's small fireball as a particle effect. Setting Model hooks the model's OnUpdate,
 * so each model update emits particles at the fireball's pixel position while it is active in
 * physics, then advances the effect. Draw hands the effect to the renderer passed in at
 * construction. Load must run before the model's first update, because onUpdate uses the effect it
 * loads.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FreezeEverything.Model;
using FreezeEverything.View;
using FreezeEverything.Game;
using ProjectMercury;
using ProjectMercury.Renderers;
using BossType = FreezeEverything.Actors.Enemies.BossSprite.BossType;

namespace FreezeEverything.Actors.Projectiles
{
    class MiniFireBallSprite : ModelSprite
    {
        Animation mfbAnimation;
        Animation rotAnimation;
        AnimationPlayer animPlayer;

        MiniFireBall mfbModel;
        BossType ownrType;

        ParticleEffect pEffect;
        Renderer particleRenderer;

        public MiniFireBallSprite(ContentManager contentManager, SpriteBatch spriteBatch, Renderer rendr, BossType ownerType)
            : base(contentManager, spriteBatch)
        {
            Depth = 0.05f;
            ownrType = ownerType;
            particleRenderer = rendr;
        }

        public override IModelable Model
        {
            get
            {
                return mfbModel;
            }

            set
            {
                // Plain assignment replaces any handler already on OnUpdate rather than adding to
                // it.
                mfbModel = (MiniFireBall)value;
                mfbModel.OnUpdate = onUpdate;
            }
        }

        public override void Load()
        {
            base.Load();
            string imgPath, suffix;

            switch (this.ownrType)
            {
                case BossType.KingBaddie:
                    imgPath = "Boss";
                    suffix = "K";
                    break;
                case BossType.GhostBaddie:
                    imgPath = "GhostBaddie";
                    suffix = "GB";
                    break;
                case BossType.DeerBoss:
                    imgPath = "DeerBoss";
                    suffix = "DB";
                    break;
                default:
                    imgPath = "Boss";
                    suffix = "K";
                    break;
            }
            // The effect is loaded, has its content loaded and is initialised in that order before
            // any trigger or update.
            pEffect = content.Load<ParticleEffect>("Effects/fireballsmall");
            pEffect.LoadContent(content);
            pEffect.Initialise();
        }

        public override void Unload()
        {
            base.Unload();
        }

        void onUpdate(GameTime gameTime)
        {
            if (mfbModel.IsActiveInPhysics)
            {
                pEffect.Trigger(ScreenConverter.UnitsToPixels(mfbModel.Position));
            }
            // Runs even after the fireball leaves physics, so particles already emitted keep
            // moving and age out.
            pEffect.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            particleRenderer.RenderEffect(pEffect);
        }
    }
}
