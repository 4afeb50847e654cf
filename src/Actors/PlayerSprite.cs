/*
 * Draws the player by choosing one of fourteen strips each frame from the player model's state,
 * then marks the physics body position with a small orange cross. Load reads its textures from a
 * folder that PlayerDataStore gives for the player type, so Model must be set before Load. Ferni
 * strips all share one replacement offset. Draw picks a strip by priority: death or revive first,
 * then power-up, then burning, then attacks, then airborne, running and idle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FreezeEverything.Model;
using FreezeEverything.View;
using FreezeEverything.Game;
using FreezeEverything.Actors.Props;

namespace FreezeEverything.Actors
{
    class PlayerSprite : ModelSprite
    {
        Animation idleAnimation;
        Animation runAnimation;
        Animation jumpAnimation;
        Animation celebrateAnimation;
        Animation dieAnimation;
        Animation reviveAnimation;
        Animation attackAnimation;
        Animation punchDownAnimation;
        Animation freezeAnimation;
        Animation poleAnimation;
        Animation burnAnimation;
        Animation burnJumpAnimation;
        Animation powerAnimation;
        Animation powerJumpAnimation;

        AnimationPlayer sprite;

        private Player playerModel;

        /// <summary>
        /// The setter casts to Player, so any other model type throws InvalidCastException.
        /// </summary>
        public override IModelable Model
        {
            get
            {
                return playerModel;
            }
            set
            {
                playerModel = (Player)value;
            }
        }

        public PlayerSprite(ContentManager contentManager, SpriteBatch spriteBatch)
            : base(contentManager, spriteBatch)
        {
            // On the depth scale noted in BossSprite (player near 0, background 1), this places
            // the player in front of the boss's 0.25.
            Depth = 0.1f;
        }

        public override void Load()
        {
            // The folder name comes from the player type's data entry, so each character loads its
            // own strips with the same file names.
            string animProfile = PlayerDataStore.Get(playerModel.PlayerType).Path;
            this.idleAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/Idle"), 0.1f, true, Player.ModelWidth, Player.ModelHeight);
            this.runAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/Run"), 0.1f, true, Player.ModelWidth, Player.ModelHeight);
            this.jumpAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/Jump"), 0.1f, false, Player.ModelWidth, Player.ModelHeight);
            this.celebrateAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/Celebrate"), 0.1f, false, Player.ModelWidth, Player.ModelHeight);
            this.dieAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/Die"), 0.1f, false, Player.ModelWidth, Player.ModelHeight);
            // A third of the usual frame time, so revive plays three times faster than the other
            // strips.
            this.reviveAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/ReVive"), 0.1f / 3f, false, Player.ModelWidth, Player.ModelHeight);
            this.attackAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/Attack"), 0.1f, false, Player.ModelWidth, Player.ModelHeight);
            this.punchDownAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/PunchDown"), 0.1f, false, Player.ModelWidth, Player.ModelHeight);
            this.freezeAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/Freeze"), 0.1f, false, Player.ModelWidth, Player.ModelHeight);
            this.poleAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/Pole"), 0.1f, false, Player.ModelWidth, Player.ModelHeight);
            // Burn, fire-jump, power and power-jump loop like idle and run, because they last as
            // long as the state does; the action strips play once.
            this.burnAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/Burn"), 0.1f, true, Player.ModelWidth, Player.ModelHeight);
            this.burnJumpAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/OnFireJump"), 0.1f, true, Player.ModelWidth, Player.ModelHeight);
            this.powerAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/Power"), 0.1f, true, Player.ModelWidth, Player.ModelHeight);
            this.powerJumpAnimation = new Animation(content.Load<Texture2D>("Sprites/" + animProfile + "/PowerUpJump"), 0.1f, true, Player.ModelWidth, Player.ModelHeight);

            if (playerModel.PlayerType == PlayerType.Ferni)
            { 
                // The x value is 350 / 4 = 87.5. Vector2 is a struct, so each animation gets its
                // own copy and later changes to one offset do not affect the others.
                var fernieOffset = new Vector2(350f / 4, 155);

                this.idleAnimation.Offset = fernieOffset;
                this.runAnimation.Offset = fernieOffset;
                this.jumpAnimation.Offset = fernieOffset;
                this.celebrateAnimation.Offset = fernieOffset;
                this.dieAnimation.Offset = fernieOffset;
                this.reviveAnimation.Offset = fernieOffset;
                this.attackAnimation.Offset = fernieOffset;
                this.punchDownAnimation.Offset = fernieOffset;
                this.freezeAnimation.Offset = fernieOffset;
                this.poleAnimation.Offset = fernieOffset;
                this.burnAnimation.Offset = fernieOffset;
                this.burnJumpAnimation.Offset = fernieOffset;
                this.powerAnimation.Offset = fernieOffset;
                this.powerJumpAnimation.Offset = fernieOffset;
            }
            
            // Here the base load runs after the strips are built, whereas BossSprite calls it
            // first.
            base.Load();
        }
        private readonly Color[] poweredUpColors = new Color[] { Color.SteelBlue, Color.MidnightBlue, Color.CadetBlue, Color.LightCyan };

        public override void Unload()
        {
            base.Unload();
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Player art faces right, so left-facing players are mirrored, the reverse of the boss
            // rule.
            SpriteEffects flip = (playerModel.Direction == ActorDirection.Left) ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

            Animation cur;
            // A dead player shows only death or revive, whatever else the model reports.
            if (!playerModel.IsPlayerAlive)
            {
                if (playerModel.IsBeingRevived)
                {
                    cur = this.reviveAnimation;
                }
                else
                {
                    cur = this.dieAnimation;
                }
            }
            else if (playerModel.IsPoweredUp)
            {
                if (playerModel.IsOnGround)
                {
                    cur = this.powerAnimation;
                }
                else
                {
                    cur = this.powerJumpAnimation;
                }                
            }
            else if (playerModel.IsAblaze)
            {
                if (playerModel.IsOnGround)
                {
                    cur = this.burnAnimation;
                }
                else
                {
                    cur = this.burnJumpAnimation;
                }
            }

            else
            {
                // Attack priority is punch, then freeze, then pole; a downward punch uses its own
                // strip.
                if (playerModel.PunchAttackState != AttackState.NotAttacking)
                {
                    if (playerModel.IsDownwardPunch)
                    {
                        cur = this.punchDownAnimation;
                    }
                    else
                    {
                        cur = this.attackAnimation;
                    }
                }
                else if (playerModel.FreezeAttackState != AttackState.NotAttacking)
                {
                    cur = this.freezeAnimation;
                }
                else if (playerModel.PoleAttackState != AttackState.NotAttacking)
                {
                    cur = this.poleAnimation;
                }
                else if (!playerModel.IsOnGround)
                {
                    cur = this.jumpAnimation;
                }
                else if (Math.Abs(playerModel.Body.LinearVelocity.X) > 0.1d)
                {
                    cur = this.runAnimation;
                }
                else
                {
                    cur = this.idleAnimation;
                }
            }
            
            this.sprite.PlayAnimation(cur);

            sprite.Draw(gameTime, spriteBatch, ScreenPosition, Model.Rotation, flip, Depth);

            // The origin is (8, 8) scaled to (6.8, 6.8), and the cross is drawn at depth 0 over
            // the body's position converted to pixels.
            var scale = 0.85f;
            var centerScale = new Vector2(8f, 8f) * scale;
            var posScreen = ScreenConverter.UnitsToPixels(playerModel.Body.Position);
            this.spriteBatch.Draw(this.crossTexture, posScreen, null, Color.Orange, 0, centerScale, scale, SpriteEffects.None, 0);
        }
    }
}
