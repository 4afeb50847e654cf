/*
 * Draws a boss by looking up, each frame, the animation for the boss model's current activity
 * state. When the model is not thawed, Draw swaps in a partial-freeze or melt strip instead. Load
 * builds every strip from "Sprites/" plus a folder and a file suffix chosen by the boss type.
 * Looping strips get a fixed frame time, and non-looping ones take theirs from the matching attack
 * duration in the model's AttackStrategy. So Model must be assigned before Load, and Load must run
 * before Draw, which reads both the dictionary and the player.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FreezeEverything.Model;
using FreezeEverything.View;
using System.Collections.Generic;
using FreezeEverything.Game;
using System;

namespace FreezeEverything.Actors.Enemies
{
    class BossSprite : ModelSprite
    {
        /// <summary>
        /// Selects the texture folder and file suffix used for every strip this sprite loads.
        /// </summary>
        public enum BossType { KingBaddie, GhostBaddie, DeerBoss }

        AnimationPlayer player;
        /// <summary>
        /// One entry per activity state; Dictionary.Add throws on a second entry for the same
        /// state, so each state is created once.
        /// </summary>
        Dictionary<BossActivityState, Animation> animations;
        Boss bossModel;
        BossType bossType;

        /// <summary>
        /// These three strips are not keyed by state; Draw uses them to override the state
        /// animation while the boss is freezing or thawing.
        /// </summary>
        Animation meltAnimation;
        Animation oneThirdFrozen;
        Animation twoThirdFrozen;

        public BossSprite(ContentManager contentManager, SpriteBatch spriteBatch, BossType _bossType)
            : base(contentManager, spriteBatch)
        {
            bossType = _bossType;
            animations = new Dictionary<BossActivityState, Animation>();
            Depth = 0.25f; // the player is basically as depth 0, background 1.
        }

        /// <summary>
        /// The setter casts to Boss, so assigning any other IModelable throws InvalidCastException.
        /// </summary>
        public override IModelable Model
        {
            get
            {
                return bossModel;
            }
            set
            {
                bossModel = (Boss)value;
            }
        }

        /// <summary>
        /// Any unlisted boss type falls back to the King folder.
        /// </summary>
        String getImagePath()
        {
            switch (this.bossType)
            {
                case BossType.KingBaddie:
                    return "Boss";
                case BossType.GhostBaddie:
                    return "GhostBaddie";
                case BossType.DeerBoss:
                    return "DeerBoss";
                default:
                    return "Boss";
            }
        }

        /// <summary>
        /// Paired with getImagePath: for GhostBaddie and "Idle" the texture is
        /// "Sprites/GhostBaddie/IdleGB".
        /// </summary>
        String getImageSuffix()
        {
            switch (this.bossType)
            {
                case BossType.KingBaddie:
                    return "K";
                case BossType.GhostBaddie:
                    return "GB";
                case BossType.DeerBoss:
                    return "DB";
                default:
                    return "K";
            }
        }

        public override void Load()
        {
            base.Load();

            createAnimation(BossActivityState.Idle, "Idle", true);
            createAnimation(BossActivityState.Stunned, "FishEyedHurt", true);
            createAnimation(BossActivityState.Run, "Run", true);
            createAnimation(BossActivityState.Flying, "Flying", true);
            createAnimation(BossActivityState.Frozen, "Frozen", false);
            createAnimation(BossActivityState.Celebrate, "Celebrate", true);
            createAnimation(BossActivityState.Dead, "Death", false);
            createAnimation(BossActivityState.Disappear, "Disappear", false);
            createAnimation(BossActivityState.Reappear, "Reappear", false);

            /* Attacks */
            createAnimation(BossActivityState.AttractAttack, "AttractAttack", true);
            // An explicit 0.11 replaces the 0.22 default, so this loop runs at twice the default
            // speed.
            createAnimation(BossActivityState.BlankaAttack, "BlankaAttack", true, 0.11f);
            createAnimation(BossActivityState.EatAttack, "EatAttack", true);
            createAnimation(BossActivityState.GrabAttack, "GrabAttack", true);
            createAnimation(BossActivityState.LaughingAttack, "LaughingAttack", true);
            createAnimation(BossActivityState.MBisonAttack, "M.BisonAttack", true);
            // Non-looping states from here on need an attack entry, because their frame time comes
            // from the attack duration.
            createAnimation(BossActivityState.PitchForkThrowAttack, "PitchFork MidAttack", false);
            createAnimation(BossActivityState.ShoulderAttack, "ShoulderAttack LongAttack", false);
            createAnimation(BossActivityState.StabDownAttack, "StabDownAttack", false);
            createAnimation(BossActivityState.ThrowFireAttack, "Throw", false);

            //Other Stuff;
            meltAnimation = new Animation(content.Load<Texture2D>("Sprites/" + getImagePath() + "/FrozenMelt" + getImageSuffix()), 0.1f, true, new Vector2(108, 183));
            oneThirdFrozen = new Animation(content.Load<Texture2D>("Sprites/" + getImagePath() + "/FreezeOneThird" + getImageSuffix()), 0.1f, true, new Vector2(108, 183));
            twoThirdFrozen = new Animation(content.Load<Texture2D>("Sprites/" + getImagePath() + "/FreezeTwoThird" + getImageSuffix()), 0.1f, true, new Vector2(108, 183));
            player = new AnimationPlayer();
        }

        void createAnimation(BossActivityState activityState, string anim, bool isLooping)
        {
            this.createAnimation(activityState, anim, isLooping, null);
        }

        /// <summary>
        /// Non-looping example: a 1000x200 texture gives 5 frames; with a 1500 ms attack each frame
        /// lasts 1500 / 5 / 1000 = 0.3. The attack lookup happens even when a duration is passed
        /// in.
        /// </summary>
        void createAnimation(BossActivityState activityState, string anim, bool isLooping, float? duration)
        {
            Texture2D texture = content.Load<Texture2D>("Sprites/" + getImagePath() + "/" + anim + getImageSuffix());
            
            // sprite sheets all follow a similar pattern, we can figure out the duration of each cycle automatically.
            if (isLooping)
            {
                if (duration == null)
                {
                    duration = 0.22f;
                }
            }
            else
            {
                // Each non-looping state must have an entry in bossModel.AttackStrategy.attacks,
                // including Frozen, Dead, Disappear and Reappear, or the lookup throws.
                float movementTime = (float)bossModel.AttackStrategy.attacks[activityState].Duration.TotalMilliseconds;
                // Assumes square frames laid side by side, so width divided by height counts them;
                // rounding absorbs a few stray pixels.
                float frameCount = (float)Math.Round((double)texture.Width / (double)texture.Height);
                if (duration == null)
                {
                    duration = movementTime / frameCount / 1000;
                }
            }

            // Integer division: a 201-pixel-high texture gives an x offset of 100, half of one
            // square frame; the y offset is fixed at 183.
            Vector2 offset = new Vector2(texture.Height / 2, 183);
            Animation spriteAnim = new Animation(texture, (float)duration, isLooping, offset);
            animations.Add(activityState, spriteAnim);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            Animation cur;
            // Boss art faces left, so only right-facing bosses are mirrored; this is the opposite
            // of PlayerSprite.
            SpriteEffects flip = (bossModel.Direction == ActorDirection.Left) ? SpriteEffects.None : SpriteEffects.FlipHorizontally;

            // Throws KeyNotFoundException for any state the model reports that Load did not add.
            cur = animations[bossModel.ActivityState];
            // Checks run in order: PartialFreeze1, then PartialFreeze2, then full freeze. With
            // FreezeDuration 10 and ThawDuration 2, the melt strip appears once FreezeTimer passes
            // 8. Before that, the state animation such as Frozen is kept.
            if (bossModel.FreezeState != FrozenState.Thawed)
            {
                if (bossModel.FreezeState == FrozenState.PartialFreeze1)
                {
                    cur = oneThirdFrozen;
                }
                else if (bossModel.FreezeState == FrozenState.PartialFreeze2)
                {
                    cur = twoThirdFrozen;
                }
                else if (bossModel.FreezeTimer > Boss.FreezeDuration - Boss.ThawDuration)
                {
                    cur = meltAnimation;
                }
            }

            this.player.PlayAnimation(cur);
            this.player.Draw(gameTime, spriteBatch, ScreenPosition, Model.Rotation, flip, bossModel.CurrentColor, Depth);
        }
    }
}
