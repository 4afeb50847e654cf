/*
 * Draws an enemy by choosing one animation per frame from the state of its Enemy model. The Model
 * setter stores the model and passes its scale to the animation player, and Load then records the
 * enflamed flag and loads the texture set for the enemy type. Each Draw reloads that set when the
 * enflamed flag has changed since the last check. It then walks a fixed priority of dead, frozen,
 * stunned, moving and idle to pick the animation, mirroring it when the enemy faces left. Model
 * must be set before Load, since Load reads it.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Input.Touch;

using FreezeEverything.View;

namespace FreezeEverything.Actors.Enemies {
    class EnemySprite : ModelSprite {
        private Animation runAnimation, idleAnimation, dieAnimation, stunAnimation; 
        private Animation frozenAnimation, thawingAnimation, breakAnimation, squashedAnimation;

        private AnimationPlayer sprite;
        private Animation midRangeDeathAnimation, longRangeDeathAnimation;
        /// <summary>
        /// Holds the enflamed flag seen at the last texture load, so Draw can tell when it flips
        /// and the art must be swapped.
        /// </summary>
        bool lastEnflamedStateIsEnflamed = false;

        private Enemy enemyModel;

        public EnemySprite( ContentManager contentManager, SpriteBatch spriteBatch )
            : base( contentManager, spriteBatch ) {
            // Passed as the layer depth when the animation is drawn.
            Depth = 0.2f;
        }

        public override FreezeEverything.Model.IModelable Model { get { return enemyModel; }
            set {
                // The cast throws InvalidCastException if the value is not an Enemy.
                enemyModel = (Enemy)value;
                sprite.AnimationScale = enemyModel.BaddieScale;
            }
        }

        public override void Load() {
            base.Load();

            lastEnflamedStateIsEnflamed = enemyModel.IsEnflamed;

            setSprites( enemyModel.EnemyType );
        }

        /// <summary>
        /// All ten animations come from one folder, with each name appended to the folder path; for
        /// example, MonsterB gives "Sprites/MonsterB/Run".
        /// </summary>
        private void setSprites( EnemyType enemyType ) {
            string repository;
            switch( enemyType ) {
                case EnemyType.MonsterA:
                    repository = "Sprites/MonsterA/";
                    break;
                case EnemyType.MonsterB:
                    repository = "Sprites/MonsterB/";
                    break;
                case EnemyType.MonsterC:
                    // The flaming monster wears its own art until the flame is put out.
                    repository = enemyModel.IsEnflamed ? "Sprites/MonsterC/" : "Sprites/MonsterA/";
                    break;
                case EnemyType.MonsterD:
                // Any enemy type not listed above falls back to the MonsterD art.
                default:
                    repository = "Sprites/MonsterD/";
                    break;
            }

            runAnimation = getAnimation( repository + "Run", 0.1f, true );
            idleAnimation = getAnimation( repository + "Idle", 0.15f, true );
            dieAnimation = getAnimation( repository + "Die", 0.07f, false );
            stunAnimation = getAnimation( repository + "Stun", 0.15f, true );
            // Frozen frames hold for a full second each, far longer than any other animation's
            // frames.
            frozenAnimation = getAnimation( repository + "Froze", 1.0f, true );
            thawingAnimation = getAnimation( repository + "FrozeMelt", 0.125f, false );
            breakAnimation = getAnimation( repository + "Break", 0.07f, false );
            squashedAnimation = getAnimation( repository + "Squashed", 0.07f, false );
            longRangeDeathAnimation = getAnimation( repository + "LongDisShot", 0.11f, false );
            midRangeDeathAnimation = getAnimation( repository + "HalfDisShot", 0.15f, false );
        }

        Animation getAnimation( string animationName, float frameTime, bool isLooping ) {
            Texture2D texture = content.Load<Texture2D>( animationName );
            // Every frame of every animation uses the same fixed origin of (48, 63).
            Vector2 origin = new Vector2( 48, 63 );

            return new Animation( texture, frameTime, isLooping, origin );
        }

        public override void Unload() {
            base.Unload();
        }

        public override void Draw( GameTime gameTime ) {
            // Checked before drawing, so a MonsterC that loses its flame switches to the MonsterA
            // art on the very next frame.
            if( enemyModel.IsEnflamed != lastEnflamedStateIsEnflamed ) {
                lastEnflamedStateIsEnflamed = enemyModel.IsEnflamed;

                setSprites( enemyModel.EnemyType );
            }

            base.Draw( gameTime );

            SpriteEffects flip = enemyModel.Direction == ActorDirection.Left ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            Animation    animation;
            Color color = enemyModel.Color;

            // For dead enemies the death type wins over every other state: a long-range or
            // mid-range death shows its own animation even if the enemy was frozen. Only other
            // death types fall through to break, squashed or plain die.
            if( enemyModel.EnemyIsAlive == false ) {
                if( enemyModel.DeathType == DeathType.LongRangeDeath ) {
                    animation = longRangeDeathAnimation;
                }
                else if( enemyModel.DeathType == DeathType.MidRangeDeath ) {
                    animation = midRangeDeathAnimation;
                }
                else if( enemyModel.DeathType == DeathType.ObliteratedDeath ) {
                    // An obliterated enemy draws nothing and skips PlayAnimation as well.
                    return;
                }
                else if( enemyModel.IsFrozen ) {
                    animation = breakAnimation;
                }
                else if( enemyModel.IsBeingSquashed ) {
                    animation = squashedAnimation;
                }
                else {
                    animation = dieAnimation;
                }
            }
            else if( enemyModel.IsFrozen ) {
                // A frozen enemy switches to the non-looping thaw animation once its freeze is
                // ending.
                if( enemyModel.FreezeState == FrozenState.FreezeEnding ) {
                    animation = thawingAnimation;
                }
                else {
                    animation = frozenAnimation;
                }
            }
            else if( enemyModel.IsStunned ) {
                animation = stunAnimation;
            }
            else if( Math.Abs( enemyModel.Body.LinearVelocity.X ) > 0.02 ) {
                animation = runAnimation;
            }
            else {
                animation = idleAnimation;
            }


            sprite.PlayAnimation( animation );
            sprite.Draw( gameTime, spriteBatch, ScreenPosition, Model.Rotation, flip, color, Depth );
        }
    }
}
