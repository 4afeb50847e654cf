/*
 * Drives a boss enemy on a Farseer physics body. A state machine picks attacks from AttackStrategy
 * patterns, follows each attack's waypoints as velocities aimed at a chosen player, and reacts to
 * contacts on sensor fixtures. Update does the work each frame: it applies the ice-block fixture
 * changes that the FreezeState setter only schedules, runs the damage flicker and the freeze
 * timer, and when a waypoint's time runs out either advances the index or calls chooseNextAttack
 * before prepareNextWaypoint. Collision callbacks, Damage and Freeze mostly act through
 * cancelCurrentActions, which zeroes the waypoint timer so the next Update switches action.
 * SetTargetedPlayers must supply a non-empty list before the first attack is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FreezeEverything.Model;
using FreezeEverything.Game;
using FreezeEverything.Actors.Props;
using FreezeEverything.Actors.Projectiles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace FreezeEverything.Actors.Enemies
{
    /// <summary>
    /// The constructor sets hit points, speed and the attack pattern key per boss type. The body
    /// keeps fixed rotation and carries the attract and grab sensors, plus an ice-block fixture
    /// while any freeze state is set.
    /// </summary>
    internal class Boss : CapsuleModel
    {
        #region Internal fields

        /// <summary>
        /// Half the width of the ice block's top edge; the static constructor widens the lower
        /// corners to 1.2 times this, which gives ±0.96.
        /// </summary>
        private const float iceBlockWidth = 0.8f;
        /// <summary>
        /// Counts freeze hits taken while stunned. Freeze maps 1 and 2 to the partial freeze states
        /// and a third hit to FreezeStarted, and a thaw resets the count to 0.
        /// </summary>
        private int freezeHitCount = 0;

        public readonly BossAttackStrategy AttackStrategy = new BossAttackStrategy();
        /// <summary>
        /// How long a frozen or partially frozen boss stays that way before Update thaws it;
        /// endFreeze jumps past this by setting the timer to one day.
        /// </summary>
        public static readonly TimeSpan FreezeDuration = TimeSpan.FromSeconds(6);
        public static readonly TimeSpan ThawDuration = TimeSpan.FromSeconds(1);
        public const float ModelWidth = 1.2f, ModelHeight = 1.75f;
        public const float Density = 1000f;
        public const float IceBlockDensity = 100f;
        private const float MoveImpulse = 10.9f;

        /// <summary>
        /// Impulse pushed onto a player inside the attract sensor during AttractAttack. X is
        /// mirrored so it points toward the boss from either side, while the negative Y is applied
        /// unchanged on both sides.
        /// </summary>
        private static readonly float ATTRACT_IMPULSE_X = 125;
        private static readonly float ATTRACT_IMPULSE_Y = -75;
        /// <summary>
        /// Throw applied to a grabbed player on the boss's left; a player on the right gets its
        /// negation, (75, -25).
        /// </summary>
        private static readonly Vector2 THROW_IMPULSE = new Vector2(-75, 25);
        private static readonly Vertices BossVertices;
        private Fixture iceBlockFixture;
        private Shape iceBlockShape;
        private static readonly Vertices IceBlockVertices;
        private static readonly TimeSpan ACTION_DURATION = TimeSpan.FromSeconds(5);

        private TimeSpan freezeTimer = TimeSpan.Zero;

        private bool isOnGround = false;
        private bool isAttractive = false;
        private int attackDifficultyLevel = 1;
        /// <summary>
        /// Scales every velocity Update writes to the body; KingBaddie levels raise it above 1.
        /// </summary>
        private float speedMultiplier = 1.0f;
        /// <summary>
        /// Target player's position, captured when an attack is chosen. prepareNextWaypoint aims at
        /// this stored point, so moves the player makes during an attack do not change the aim.
        /// </summary>
        private Vector2 currentTarget = Vector2.Zero;

        private BossSprite.BossType bossType = BossSprite.BossType.KingBaddie;

        // -- for ice block
        private TimeSpan colorTimeSpan = TimeSpan.Zero;
        /// <summary>
        /// Orange and yellow alternate each frame while colorTimeSpan runs and are read through
        /// CurrentColor; both return to white when it ends.
        /// </summary>
        private Color currentColor = Color.White, secondaryColor = Color.White;
        private bool useSecondary = false;

        private bool _isFrozen;
        private FrozenState _freezeState;

        /// <summary>
        /// Holds only the looping AttractAttack sound, so chooseNextAttack can stop it when the
        /// state changes.
        /// </summary>
        private SoundEffectInstance activeAttackSound = null;
        
        /// <summary>
        /// Velocity before speedMultiplier. X and Y come from the current waypoint; in grounded
        /// states the ground check then replaces Y.
        /// </summary>
        private Vector2 projectedDirection = Vector2.Zero;
        /// <summary>
        /// Only the first player to reach the attract sensor during EatAttack is stored here.
        /// </summary>
        private Player eatingPlayer = null;
        private List<Player> targetedPlayers = null;
        private Random random = new Random();
        /// <summary>
        /// Set by stunBaddie and consumed by chooseNextAttack, which then enters Stunned.
        /// </summary>
        private bool justGotStunned = false;
        /// <summary>
        /// When set, the next waypoint switch in Update ends the action however many waypoints
        /// remain. cancelCurrentActions pairs it with a zero waypoint timer, so that switch happens
        /// on the next frame that runs actions.
        /// </summary>
        private bool cancelCurrentAction = false;

        private Fixture attractSensor;
        private Fixture grabSensor;
        private int hitPoints = 3;
        /// <summary>
        /// Keeps the starting value so HealthPercentage can scale what remains.
        /// </summary>
        private int hitPointTotal = 3;
        /// <summary>
        /// Makes the Reappear after an EatAttack or GrabAttack land at (17, 3) instead of using the
        /// random side choice.
        /// </summary>
        private bool forceAppearRight = false;

        private TimeSpan remainingWaypointTime = TimeSpan.Zero;
        private TimeSpan elapsedActionTime = TimeSpan.Zero;

        /// <summary>
        /// Starts at -1 before any waypoint. Update increments it before use, and
        /// chooseNextAttack's caller resets it to 0.
        /// </summary>
        private int currentWaypointIndex = -1;
        
        /// <summary>
        /// Pending fixture changes, set by the FreezeState setter and carried out at the top of
        /// Update.
        /// </summary>
        private bool createIceFixture = false;
        private bool destroyIceFixture = false;

        /// <summary>
        /// Player that first entered the grab sensor while no grab was pending; it is set ablaze on
        /// entry.
        /// </summary>
        private Player grabbedTarget = null;
        #endregion

        #region Public fields

        public TimeSpan FreezeTimer { get { return freezeTimer; } }
        public BossSprite.BossType BossType { get { return bossType; } }
        public Color CurrentColor { get { return useSecondary ? secondaryColor : currentColor; } }
        public bool JustGotStunned { get { return justGotStunned; } }
        /// <summary>
        /// Scales the ratio to a percentage; for example 3 of 5 hit points gives (int)(0.6 * 100) =
        /// 60.
        /// </summary>
        public int HealthPercentage {get{return (int)((float)hitPoints / (float)hitPointTotal * 100f);}}
        public bool IsBigFireAttack { get; private set; }
        public TimeSpan ElapsedAttackTime { get { return elapsedActionTime; } }
        /// <summary>
        /// Public attack phases move from NotAttacking to AttackStarted at a waypoint switch, then
        /// to AttackInProgress on the next Update. chooseNextAttack resets all of them.
        /// </summary>
        public AttackState ThrowFireAttackState = AttackState.NotAttacking;
        public AttackState LaughAttackState = AttackState.NotAttacking;
        public AttackState AttractAttackState = AttackState.NotAttacking;
        public AttackState PitchforkAttackState = AttackState.NotAttacking;
        private AttackState grabAttackState = AttackState.NotAttacking;
        /// <summary>
        /// Counts finished pitchfork rounds; cancelCurrentActions resets it.
        /// </summary>
        private int pitchforkAttackCount = 0;
        public bool IsJustKilled { get; set; }
        
        /// <summary>
        /// True if the ice fixture was just destroyed due to a thaw
        /// </summary>
        public bool IsJustUnfrozen { get; private set; }

        public FrozenState FreezeState 
        { 
            get { return _freezeState; } 
            private set 
            { 
                // Assigning the current state again does nothing, so it cannot schedule a second
                // create or destroy.
                if (_freezeState != value)
                {
                    // A thaw only schedules removal when a block exists, and any non-thawed state
                    // schedules creation only when none exists and cancels a pending removal, so
                    // at most one operation is left pending.
                    if (iceBlockFixture != null && value == FrozenState.Thawed)
                    {
                        // schedule ice block fixture to be destroyed
                        createIceFixture = false;
                        destroyIceFixture = true;
                    }
                    else if(value != FrozenState.Thawed)
                    {
                        // schedule ice block fixture to be created, or cancel a pending removal
                        createIceFixture = iceBlockFixture == null;
                        destroyIceFixture = false;
                    }

                    _isFrozen = value != FrozenState.Thawed;
                    _freezeState = value;
                }
            } 
        } // end freeze state
        
        /// <summary>
        /// True if the Baddie is not killed
        /// </summary>
        public bool IsAlive { get; private set; }
        public bool IsEnflamed { get; private set; }
        public BossActivityState ActivityState { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Sets per-type difficulty, filters the existing body fixtures, then adds two sensors.
        /// levelNumber only affects KingBaddie: level 4 gives 2 + 4 = 6 hit points and a speed of
        /// 0.9 + 4/8 = 1.4. Outside 1 to 8, the defaults stay: 3 hit points, level 1 and speed 1.0.
        /// </summary>
        public Boss(World physicsWorld, Vector2 position, BossSprite.BossType bosssType, int levelNumber)
            : base(physicsWorld, position, ModelWidth, ModelHeight, Density)
        {
            Body.FixedRotation = true;
            Body.Position = position;
            Direction = ActorDirection.Left;
            bossType = bosssType;

            switch (bosssType)
            {
                case BossSprite.BossType.KingBaddie:
                    if (levelNumber >= 1 && levelNumber <= 8)
                    {
                        attackDifficultyLevel = levelNumber;
                        hitPoints = hitPointTotal = 2 + levelNumber;
                        speedMultiplier = 0.9f + ((float)levelNumber / 8f);
                    }
                    break;

                case BossSprite.BossType.GhostBaddie:
                    // Difficulty levels index AttackStrategy.AttackPatterns, so 20 and 40 must exist as
                    // keys there.
                    attackDifficultyLevel = 20;
                    break;

                case BossSprite.BossType.DeerBoss:
                    attackDifficultyLevel = 40;
                    // DeerBoss keeps the default speed and takes 100 hit points, which is twenty
                    // fish hits of 5 in Damage.
                    hitPoints = hitPointTotal = 100;
                    break;
            }


            // Built once and reused each time Update creates the ice fixture.
            iceBlockShape = new PolygonShape(IceBlockVertices, IceBlockDensity);
            
            // -- change bb fixtures collision filters
            foreach (Fixture f in Body.FixtureList)
            {
                // Runs before the sensors are added, so only the body's own fixtures become Cat2;
                // the sensors get their own Cat6 filters below.
                f.CollisionFilter.CollisionCategories = Category.Cat2;
                f.CollisionFilter.CollidesWith = CoCats.CollidesWith(Category.Cat1,
                                                                     Category.Cat5,
                                                                     Category.Cat3,
                                                                     Category.Cat9);
            }

            // Attract sensor of radius 20 on the boss body; only Cat1 contacts reach
            // onActiveSensorCollision.
            CircleShape attractRadius = new CircleShape(20f, 0);

            attractSensor = Body.CreateFixture(attractRadius);
            attractSensor.IsSensor = true;
            attractSensor.CollisionFilter.CollisionCategories = Category.Cat6;
            attractSensor.CollisionFilter.CollidesWith = CoCats.CollidesWith(Category.Cat1);
            attractSensor.OnCollision += new OnCollisionEventHandler(onActiveSensorCollision);

            // Grab sensor of radius 1 that also sees Cat5. onActiveSensorCollision tells the two
            // sensors apart by comparing the fixture to grabSensor.
            CircleShape grabSensorShape = new CircleShape(1f, 0);

            grabSensor = Body.CreateFixture(grabSensorShape);
            grabSensor.IsSensor = true;
            grabSensor.CollisionFilter.CollisionCategories = Category.Cat6;
            grabSensor.CollisionFilter.CollidesWith = CoCats.CollidesWith(Category.Cat1, Category.Cat5);
            grabSensor.OnCollision += new OnCollisionEventHandler(onActiveSensorCollision);

            IsAlive = true;
            IsEnflamed = true;
            FreezeState = FrozenState.Thawed;
            IsJustUnfrozen = false;
        } // end constructor

        #endregion

        #region Collision callbacks

        /// <summary>
        /// Used for detecting when the baddie is hit by an attack
        /// </summary>
        private bool onBossIceFixtureCollision(Fixture sensorFixture, Fixture otherFixture, Contact contact)
        {
            // Only an IceBlock body or a frozen Enemy counts as a hit. A thawed Enemy returns
            // false, so that contact is disabled; any other body returns true and collides
            // normally.
            bool isFrozen = false;

            // -- the frozen boss is hit by an ice block or a frozen enemy
            if (otherFixture.Body.UserData is IceBlock)
            {
                isFrozen = true;
            }
            else if (otherFixture.Body.UserData is Enemy)
            {
                // The frozen enemy is spent by the contact: OnEnemyKilled runs whether or not the
                // hit lands above Bounds.Top.
                Enemy e = otherFixture.Body.UserData as Enemy;
                if (e.IsFrozen == true)
                {
                    isFrozen = true;
                    // alert enemy it was killed
                    e.OnEnemyKilled(this);
                }
                else
                {
                    // baddie is not frozen and not immune, ignore
                    return false;
                }
            }

            if (isFrozen == true)
            {
                // Only a body whose Y is above the top of the boss's bounds deals damage, and each
                // such hit costs exactly one hit point.
                if (otherFixture.Body.Position.Y > this.Bounds.Top)
                {
                    hitPoints--;

                    if (hitPoints <= 0)
                    {
                        // endFreeze runs before Kill, and Kill then sets Thawed, which schedules
                        // removal of the ice fixture.
                        endFreeze();
                        Kill(otherFixture.Body.UserData as PhysicsModel);
                    }
                    else
                    {
                        // A surviving boss ends its action and leaves the freeze; endFreeze makes
                        // the next Update thaw it and raise IsJustUnfrozen.
                        cancelCurrentActions();
                        endFreeze();
                    }
                }

                return true;
            }

            return true;
        }

        private bool onActiveSensorCollision(Fixture sensorFixture, Fixture playerFixture, Contact contact)
        {
            // While any freeze state is set, including the partial ones, both sensors ignore all
            // contacts, so fish cannot stun the boss and players cannot be grabbed.
            if (FreezeState != FrozenState.Thawed)
            {
                // if we are frozen, ignore collisions
                return false;
            }

            if (playerFixture.Body.UserData is FishProjectile)
            {
                // Fish cannot stun DeerBoss here, though Damage still has a 5-point fish case.
                if (bossType == BossSprite.BossType.DeerBoss)
                {
                    return false;
                }

                // -- stun the boss!
                // -- by fish projectile
                // ignore if fish pattern originated below boss
                if (playerFixture.Body.Position.Y > this.Bounds.Top && ActivityState != BossActivityState.Disappear)
                {
                    // Stunning only sets a flag and cancels the action; chooseNextAttack enters
                    // Stunned on the next Update that runs actions.
                    stunBaddie();
                    return true;
                }
                else
                {
                    return false;
                }
            }else if (!(playerFixture.Body.UserData is Player))
            {
                // player test
                return false;
            }

            // Both sensors share this handler. The grab sensor records only the first player while
            // no grab is pending, and chooseNextAttack turns that into GrabAttack at the next
            // action switch.
            if (sensorFixture == grabSensor)
            {
                if (grabAttackState == AttackState.NotAttacking)
                {
                    grabAttackState = AttackState.AttackStarted;
                    grabbedTarget = playerFixture.Body.UserData as Player;
                    grabbedTarget.Ablaze(5.0f);
                }
                return false;
            }

            // -- for now, only do this if can attract
            if (isAttractive == false)
            {
                // isAttractive is raised in Update once an AttractAttack, EatAttack or GrabAttack
                // phase reaches AttackInProgress, and cleared at every action switch. Outside
                // those attacks the attract sensor does nothing.
                return false;
            }


            // -- player stuff
            if (ActivityState == BossActivityState.AttractAttack)
            {
                // Dead players are left alone. A live player left of the boss gets +125 X and one
                // on the right gets -125, both with the same -75 Y.
                if ((playerFixture.Body.UserData as Player).IsPlayerAlive == true)
                {
                    if (playerFixture.Body.Position.X < this.Body.Position.X)
                    {
                        playerFixture.Body.ApplyLinearImpulse(new Vector2(ATTRACT_IMPULSE_X, ATTRACT_IMPULSE_Y));
                    }
                    else
                    {
                        playerFixture.Body.ApplyLinearImpulse(new Vector2(-ATTRACT_IMPULSE_X, ATTRACT_IMPULSE_Y));
                    }
                }

            }
            else if (ActivityState == BossActivityState.GrabAttack)
            {
                // -- calculate difference between baddie and player position
                Vector2 diff = MathUtils.Abs(Body.Position - playerFixture.Body.Position);
                // Example: boss at (10, 3) and player at (9.3, 3.2) give diff (0.7, 0.2), inside
                // the 1.2 by 0.5 window. The player, on the left, is thrown with (-75, 25) and
                // killed.
                if (diff.X < Boss.ModelWidth && diff.Y < 0.5f)
                {
                    // -- baddie catch baddie like, yea
                    System.Diagnostics.Debug.WriteLine("Thowing player");

                    // -- apply a large projectile
                    if (playerFixture.Body.Position.X < Body.Position.X)
                    {
                        playerFixture.Body.ApplyLinearImpulse(THROW_IMPULSE);
                    }
                    else
                    {
                        playerFixture.Body.ApplyLinearImpulse(-THROW_IMPULSE);
                    }

                    // kill the player
                    (playerFixture.Body.UserData as Player).OnPlayerKilled(this);
                    // After a throw the attract sensor stops acting and the action ends;
                    // chooseNextAttack then sends the boss into Disappear.
                    isAttractive = false;
                    cancelCurrentActions();
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("Player not thrown.  Diff was: " + diff);
                }
            }
            else if (ActivityState == BossActivityState.EatAttack)
            {
                // -- port location of baddie to use in collision callback
                float xoffset = 0.4f, yoffset = 0.7f;
                Vector2 posv2 = new Vector2(0.05f);

                Vector2 boundingBoxPosition;
                if (Direction == ActorDirection.Left)
                {
                    boundingBoxPosition = new Vector2(this.Body.Position.X - xoffset, this.Body.Position.Y + yoffset);
                }
                else
                {
                    boundingBoxPosition = new Vector2(this.Body.Position.X + xoffset, this.Body.Position.Y + yoffset);
                }

                if (eatingPlayer == null)
                {
                    eatingPlayer = playerFixture.Body.UserData as Player;
                }
            }

            return false;
        }

        #endregion

        public ActorDirection Direction { get; private set; }

        #region Internal methods

        /// <summary>
        /// Picks the next ActivityState by priority: a started freeze, then the follow-ups of
        /// Disappear, a stun, Flying, and Eat or Grab, then a pending grab, pitchfork rounds and a
        /// return to Idle. Only from Idle is a random pattern chosen. It then resets every attack
        /// phase, stops a looping sound, picks a target player, faces it, places a Reappear and
        /// plays the state's sound. targetedPlayers must be non-empty, since the fallback indexes
        /// it with Random.Next(0, Count).
        /// </summary>
        private void chooseNextAttack()
        {
            // -- enter freeze mode
            if (FreezeState == FrozenState.FreezeStarted)
            {
                // FreezeStarted becomes Frozen only here, at an action switch; Freeze cancels the
                // current action so this switch comes on the next Update.
                ActivityState = BossActivityState.Frozen;
                FreezeState = FrozenState.Frozen;
            }
            // -- followups
            else if (ActivityState == BossActivityState.Disappear)
            {
                ActivityState = BossActivityState.Reappear;
            }
            else if (justGotStunned == true)
            {
                justGotStunned = false;
                ActivityState = BossActivityState.Stunned;
            }
            else if (ActivityState == BossActivityState.Flying)
            {
                ActivityState = BossActivityState.StabDownAttack;
            }
            else if (ActivityState == BossActivityState.EatAttack ||
                ActivityState == BossActivityState.GrabAttack)
            {
                // Eat and grab always end in Disappear, which is followed by a Reappear forced to
                // the right.
                forceAppearRight = true;
                ActivityState = BossActivityState.Disappear;
            }
            // -- can attack grab
            else if (grabAttackState == AttackState.AttackStarted)
            {
                ActivityState = BossActivityState.GrabAttack;
            }
            else if (ActivityState == BossActivityState.PitchForkThrowAttack && 
                    PitchforkAttackState == AttackState.AttackEnded)
            {
                // -- special case: pitchfork attack has three rounds 
                // -- if previous attack was a pitchfork attack, then check to 
                //    see if it's the end of the attack
                pitchforkAttackCount++;
                // This branch needs PitchforkAttackState to read AttackEnded, which only a caller
                // of the public field sets. After the first and second rounds the count is 1 and 2
                // and the throw repeats; the third round makes it 3, so three rounds run before
                // Idle.
                if (pitchforkAttackCount < 3)
                {
                    ActivityState = BossActivityState.PitchForkThrowAttack;
                    PitchforkAttackState = AttackState.NotAttacking;
                    System.Diagnostics.Debug.WriteLine("Pitchfork attack " + pitchforkAttackCount);
                }
                else
                {
                    ActivityState = BossActivityState.Idle;
                    pitchforkAttackCount = 0;
                    IsEnflamed = true;
                    System.Diagnostics.Debug.WriteLine("Pitchfork attack done.");
                }
            }
            else if (ActivityState != BossActivityState.Idle)
            {
                // -- if after all _else_, put boss to idle
                ActivityState = BossActivityState.Idle;
                IsEnflamed = true;
                
            }
            else
            {
                // -- choose an activity state pattern from Attack patterns
                List<BossActivityState> completePatterns = AttackStrategy.AttackPatterns[attackDifficultyLevel];
                // NextDouble is in [0, 1), so the floor stays in range: with 4 patterns, 0.9 gives
                // 3.6 and index 3.
                int patternChoice = (int)Math.Floor(random.NextDouble() * completePatterns.Count);
                ActivityState = completePatterns[patternChoice];
            }
            // All phases reset here so a new action starts at NotAttacking, which the waypoint
            // switch in Update needs before it can mark AttackStarted.
            ThrowFireAttackState = AttackState.NotAttacking;
            LaughAttackState = AttackState.NotAttacking;
            AttractAttackState = AttackState.NotAttacking;
            PitchforkAttackState = AttackState.NotAttacking;
            grabAttackState = AttackState.NotAttacking;
            
            isAttractive = false;

            // -- stop active attack sound if we have one
            if (activeAttackSound != null)
            {
                activeAttackSound.Stop(true);
                activeAttackSound = null;
            }

            elapsedActionTime = TimeSpan.Zero;

            // Live players are preferred; if all are dead, any player is chosen so the boss still
            // has a target.
            List<Player> aliveTargPlayers = targetedPlayers.Where(p => p.IsPlayerAlive).ToList();
            Player targ;
            if (aliveTargPlayers.Count > 0)
            {
                targ = aliveTargPlayers[random.Next(0, aliveTargPlayers.Count)];
            }
            else
            {
                targ = targetedPlayers[random.Next(0, targetedPlayers.Count)];
            }
            currentTarget = targ.Position;
            // Facing is decided here and stays fixed for the whole action.
            if (targ.Position.X > this.Position.X)
            {
                Direction = ActorDirection.Right;
            }
            else
            {
                Direction = ActorDirection.Left;
            }

            // -- modfy reappear location based on player's position
            if (ActivityState == BossActivityState.Reappear)
            {
                // About one Reappear in four, and only with every player alive, lands on the
                // target's side of X 9.5; otherwise the boss appears on the opposite side. A
                // target at X 5 gives (2, 3) on its side and (17, 3) opposite. At exactly 9.5,
                // both branches give (17, 3).
                bool appearOnTargetSide = random.NextDouble() > 0.75 && targetedPlayers.All(p => p.IsPlayerAlive);
                if (forceAppearRight)
                {
                    // Only the reappear right after an eat or grab is forced to the right side.
                    forceAppearRight = false;
                    Position = new Vector2(17, 3);
                }
                else if (appearOnTargetSide)
                {
                    Position = currentTarget.X < 9.5 ? new Vector2(2, 3) : new Vector2(17, 3);
                }
                else
                {
                    // player is left, appear right
                    Position = currentTarget.X > 9.5 ? new Vector2(2, 3) : new Vector2(17, 3);
                }
            } // end reappear handling
            
            // -- play sounds

            switch (ActivityState)
            {
                case BossActivityState.ThrowFireAttack:

                    // Each fire attack picks its size with an even coin toss and exposes the
                    // result through IsBigFireAttack.
                    IsBigFireAttack = random.NextDouble() > 0.5;
                    if (IsBigFireAttack == true)
                    {
                        SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossSmallFireBalls);
                    }
                    else
                    {
                        SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossBigFireBall);
                    }
                    break;
                case BossActivityState.StabDownAttack:
                    SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossFlyDownAttack);
                    break;
                case BossActivityState.MBisonAttack:
                case BossActivityState.ShoulderAttack:
                    SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossMBisonAttack_ShoulderAttack);
                    break;
                case BossActivityState.AttractAttack:
                    // Only this sound loops and is kept, to be stopped at the next action switch.
                    activeAttackSound = SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossAttractAttack, true);
                    break;
                case BossActivityState.LaughingAttack:
                    SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossLaughingAttack);
                    break;
                case BossActivityState.BlankaAttack:
                    SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossBlankaCannonBallAttack);
                    break;
                case BossActivityState.Disappear:
                    SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossDisappear_ReAppear);
                    break;
                case BossActivityState.Reappear:
                    SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossDisappear_ReAppear);
                    break;
                case BossActivityState.EatAttack:
                    SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossEating);
                    break;
                case BossActivityState.PitchForkThrowAttack:
                    if (bossType == BossSprite.BossType.DeerBoss)
                    {
                        SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossThrow);
                    }
                    else
                    {
                        SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddiePitchForkThrow);
                    }
                    break;
                case BossActivityState.PitchForkHitAttack:
                    SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddiePitchForkHit);
                    break;
            }

            System.Diagnostics.Debug.WriteLine("KBad: Choosing next attack.  Chose: {0}", ActivityState);
        }

        /// <summary>
        /// Per-frame order: base update, then any pending ice-fixture change, an early return when
        /// dead, and the damage flicker. After that comes either the freeze timer or, when thawed
        /// or FreezeStarted, the action clock, waypoint switching, the ground check and the
        /// velocity write.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // -- schedule ice block fixture to be created/destroyed
            if (createIceFixture == true)
            {
                // Fixture changes wait for Update because the FreezeState setter can run inside
                // collision callbacks during Farseer's world step, when the world is locked
                // against adding or removing fixtures. The two throws guard the rule that the
                // setter never schedules a create over an existing block or a destroy of a missing
                // one.
                if (iceBlockFixture != null)
                {
                    throw new InvalidOperationException("Trying to create an ice block fixture but it already exists!");
                }

                iceBlockFixture = Body.CreateFixture(iceBlockShape, 0.01f);
                iceBlockFixture.OnCollision += new OnCollisionEventHandler(onBossIceFixtureCollision);
                createIceFixture = false;
            }
            if (destroyIceFixture == true)
            {
                if (iceBlockFixture == null)
                {
                    throw new InvalidOperationException("Trying to destroy ice block fixture but it does not exist.");
                }

                // A new delegate instance still removes the handler, because delegates compare
                // equal by target and method.
                iceBlockFixture.OnCollision -= new OnCollisionEventHandler(onBossIceFixtureCollision);
                Body.DestroyFixture(iceBlockFixture);
                destroyIceFixture = false;
                iceBlockFixture = null;
            }

            // The fixture work above runs before this return, so the thaw set by Kill still
            // removes the ice block.
            if (IsAlive == false)
            {
                return;
            }

            // -- update cold effect
            if (colorTimeSpan > TimeSpan.Zero)
            {
                // Each frame subtracts the elapsed time and swaps colors. A 600 ms fish hit at 60
                // frames per second flickers for about 36 frames, then both colors reset to white.
                colorTimeSpan -= gameTime.ElapsedGameTime;
                useSecondary = !useSecondary;

                if (colorTimeSpan <= TimeSpan.Zero)
                {
                    colorTimeSpan = TimeSpan.Zero;
                    currentColor = Color.White;
                    secondaryColor = Color.White;
                    useSecondary = false;
                }
            }

            // Partial freezes, Frozen and FreezeEnding pause actions and run the 6 s timer.
            // FreezeStarted is excluded, so the current action plays on until chooseNextAttack
            // turns it into Frozen.
            if (FreezeState != FrozenState.Thawed && FreezeState != FrozenState.FreezeStarted)
            {
                freezeTimer += gameTime.ElapsedGameTime;

                // -- update freezestate for display
                if (freezeTimer > (FreezeDuration))
                {
                    // The comparison is strict, so exactly 6 s does not thaw yet. Thawing resets
                    // the hit count, restores IsEnflamed and cancels the action so a fresh one is
                    // chosen.
                    FreezeState = FrozenState.Thawed;
                    freezeTimer = TimeSpan.Zero;
                    IsJustUnfrozen = true;
                    freezeHitCount = 0;
                    IsEnflamed = true;
                    cancelCurrentActions();
                }
            }
            else
            {
                // IsJustUnfrozen lasts one Update: it is set when the freeze timer runs out and
                // cleared on the next frame that takes this branch.
                IsJustUnfrozen = false;


                remainingWaypointTime -= gameTime.ElapsedGameTime;
                // Reset in chooseNextAttack and exposed as ElapsedAttackTime.
                elapsedActionTime += gameTime.ElapsedGameTime;

                // -- update certain states to keep it going
                switch (ActivityState)
                {
                    // Promotes phases marked AttackStarted at the previous waypoint switch, so a
                    // Started value stays visible for only one frame.
                    case BossActivityState.ThrowFireAttack:
                        if (ThrowFireAttackState == AttackState.AttackStarted)
                        {
                            ThrowFireAttackState = AttackState.AttackInProgress;
                        }
                        break;
                    case BossActivityState.LaughingAttack:
                        if (LaughAttackState == AttackState.AttackStarted)
                        {
                            LaughAttackState = AttackState.AttackInProgress;
                        }
                        break;
                    case BossActivityState.AttractAttack:
                        if (AttractAttackState == AttackState.AttackStarted)
                        {
                            AttractAttackState = AttackState.AttackInProgress;
                            isAttractive = true;
                        }
                        break;
                    case BossActivityState.PitchForkThrowAttack:
                        if (PitchforkAttackState == AttackState.AttackStarted)
                        {
                            PitchforkAttackState = AttackState.AttackInProgress;
                        }
                        break;
                    case BossActivityState.EatAttack:
                    case BossActivityState.GrabAttack:
                        if (grabAttackState == AttackState.AttackStarted)
                        {
                            grabAttackState = AttackState.AttackInProgress;
                            isAttractive = true;
                        }
                        break;
                }

                if (remainingWaypointTime <= TimeSpan.Zero)
                {
                    // The action ends when the index passes the attack's waypoint count or a
                    // cancel is pending. For example, with 3 points the switch at index 3 calls
                    // chooseNextAttack and restarts at waypoint 0.
                    currentWaypointIndex++;

                    // -- determine when to stop current attack and pick another
                    if (cancelCurrentAction == true || currentWaypointIndex >= AttackStrategy.attacks[ActivityState].RelativePoints.Count)
                    {
                        chooseNextAttack();

                        // -- reset waypoint and stop action cancel
                        cancelCurrentAction = false;
                        currentWaypointIndex = 0;
                    }

                    // -- set new direction and reduce wp time
                    prepareNextWaypoint();

                    // -- updates state for certain states after waypoint switch; e.g., 
                    //    fireball shoots only at the switch point
                    switch (ActivityState)
                    {
                        case BossActivityState.ThrowFireAttack:
                            if (ThrowFireAttackState == AttackState.NotAttacking)
                            {
                                ThrowFireAttackState = AttackState.AttackStarted;
                            }
                            break;
                        case BossActivityState.LaughingAttack:
                            if (LaughAttackState == AttackState.NotAttacking)
                            {
                                LaughAttackState = AttackState.AttackStarted;
                            }
                            break;
                        case BossActivityState.AttractAttack:
                            if (AttractAttackState == AttackState.NotAttacking)
                            {
                                AttractAttackState = AttackState.AttackStarted;
                            }
                            break;
                        case BossActivityState.PitchForkThrowAttack:
                            if (PitchforkAttackState == AttackState.NotAttacking)
                            {
                                PitchforkAttackState = AttackState.AttackStarted;
                            }
                            break;
                        case BossActivityState.MBisonAttack:
                            break;
                        default:
                            break;
                    }
                }

                // -- check for ground and fall, unless flying or charging
                if (ActivityState != BossActivityState.Flying &&
                    ActivityState != BossActivityState.BlankaAttack &&
                    ActivityState != BossActivityState.MBisonAttack)
                {
                    // Reset before each cast because only groundRayCastCallback sets it, and only
                    // when the ray hits a Tile that is not the boss. The ray runs 0.1 downward
                    // from the bottom of the bounds.
                    isOnGround = false;
                    Vector2 rayCheck1 = new Vector2(Position.X, this.Bounds.Bottom);
                    Vector2 rayCheck2 = new Vector2(Position.X, this.Bounds.Bottom - 0.1f);
                    physicsWorld.RayCast(groundRayCastCallback, rayCheck1, rayCheck2);

                    if (isOnGround == true)
                    {
                        // Grounded states get a small positive Y of 0.1 in place of the waypoint's
                        // Y, while -16 in the air makes the boss fall. Landing also ends a
                        // StabDownAttack waypoint at once.
                        projectedDirection.Y = 0.1f;
                        if (ActivityState == BossActivityState.StabDownAttack)
                        {
                            remainingWaypointTime = TimeSpan.Zero;
                        }
                    }
                    else
                    {
                        projectedDirection.Y = -16.0f;
                    }
                }

                // Speed scaling applies to both axes, fall speed included: at a multiplier of 1.4,
                // -16 becomes -22.4.
                Body.LinearVelocity = projectedDirection * speedMultiplier;
            }
        }

        /// <summary>
        /// Waypoints hold magnitudes, and each axis takes the sign of the direction to
        /// currentTarget. Diff (-3, -1) with waypoint (4, 2) gives (-4, -2), and a zero difference
        /// gives 0 on that axis. Flying keeps the waypoint's own Y.
        /// </summary>
        private void prepareNextWaypoint()
        {
            Vector2 nextWaypoint = AttackStrategy.attacks[ActivityState].RelativePoints[currentWaypointIndex];

            Vector2 currentPos = this.Position;
            Vector2 diff = currentTarget - Position;

            projectedDirection = new Vector2(Math.Sign(diff.X) * nextWaypoint.X,
                Math.Sign(diff.Y) * nextWaypoint.Y);

            if (ActivityState == BossActivityState.Flying)
            {
                projectedDirection.Y = AttackStrategy.attacks[ActivityState].RelativePoints[currentWaypointIndex].Y;
            }                


            // -- update wp time
            if (ActivityState == BossActivityState.Idle)
            {
                // Idle waits a random 1 to 3 seconds and DeerBoss stuns last 1.5 s; every other
                // state uses the attack's Duration for each of its waypoints.
                remainingWaypointTime = TimeSpan.FromSeconds((random.NextDouble() * 2.0f) + 1.0f);
            }
            else if (ActivityState == BossActivityState.Stunned && bossType == BossSprite.BossType.DeerBoss)
            {
                remainingWaypointTime = TimeSpan.FromSeconds(1.5f);
            }
            else
            {
                remainingWaypointTime = AttackStrategy.attacks[ActivityState].Duration;
            }

            System.Diagnostics.Debug.WriteLine("KBad: Setting next waypoint.  Next wp pos: {0} => {2}  Remaining wp time: {1}",
                nextWaypoint, remainingWaypointTime.TotalMilliseconds, projectedDirection);
        }

        private float groundRayCastCallback(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if (fixture.Body.UserData != this && fixture.Body.UserData is Tile)
            {
                isOnGround = true;
                // Returning the fraction clips the ray at this tile; returning -1 for other
                // fixtures passes over them.
                return fraction;
            }
            return -1;
        }

        /// <summary>
        /// Marks the boss dead and out of physics, cancels its action and thaws it, which schedules
        /// removal of the ice fixture. Update returns early from then on, after any fixture work.
        /// </summary>
        public void Kill(PhysicsModel killedBy)
        {
            IsAlive = false;
            IsActiveInPhysics = false;

            cancelCurrentActions();

            ActivityState = BossActivityState.Dead;
            FreezeState = FrozenState.Thawed;

            IsJustKilled = true;

            SpriteManager.PlaySound(SoundList.Sounds.KingGhostBaddieDeerBossKilledNoise);
        }


        /// <summary>
        /// The stun clears IsEnflamed until the boss returns to Idle or thaws.
        /// </summary>
        private void stunBaddie()
        {
            justGotStunned = true;
            IsEnflamed = false;
            cancelCurrentActions();

            SpriteManager.PlaySound(SoundList.Sounds.BaddieBadIsREALLYCLOSEToYou_WhenBaddieIsStunned_KingBaddieStunned);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Stores the caller's list itself, so later changes to that list affect target choice. It
        /// must be non-empty before the first action switch.
        /// </summary>
        public void SetTargetedPlayers(List<Player> targetedPlayers)
        {
            this.targetedPlayers = targetedPlayers;
        }

        #region Hit callback methods

        /// <summary>
        /// Hits are ignored while the flicker runs. A fish hit takes 5 hit points and guards for
        /// 600 ms; anything else takes 1 and guards for 100 ms. For example, a level-1 KingBaddie
        /// with 3 hit points dies from one fish hit.
        /// </summary>
        internal void Damage(PhysicsModel damagedBy)
        {
            // disable damage while we've just been hit
            if (colorTimeSpan > TimeSpan.Zero)
            {
                return;
            }

            IsEnflamed = false;
            currentColor = Color.Orange;
            secondaryColor = Color.Yellow;

            if (damagedBy is FishProjectile)
            {
                hitPoints -= 5;
                colorTimeSpan = TimeSpan.FromMilliseconds(600);
            }
            else
            {
                hitPoints -= 1;
                colorTimeSpan = TimeSpan.FromMilliseconds(100);
            }

            if (bossType == BossSprite.BossType.DeerBoss)
            {
                SpriteManager.PlaySound(SoundList.Sounds.DeerBossDamageNoise);
            }

            System.Diagnostics.Debug.WriteLine("Current damage: " + hitPoints);
            if (hitPoints <= 0)
            {
                Kill(damagedBy);
            }
        }

        /// <summary>
        /// Counts hits only while the boss is Stunned and thawed or partially frozen; Frozen,
        /// FreezeStarted and FreezeEnding ignore them. Partial freezes pause action updates, so the
        /// boss stays Stunned between hits. The third hit starts the freeze and cancels the action,
        /// so chooseNextAttack enters Frozen on the next Update.
        /// </summary>
        internal void Freeze(PhysicsModel freezer, TimeSpan freezeTime)
        {
            if (FreezeState != FrozenState.Thawed && FreezeState != FrozenState.PartialFreeze1 && FreezeState != FrozenState.PartialFreeze2)
            {
                return;
            }
            else
            {
                // -- hit directly freeze on 3rd hit, but only if stunned!
                if (ActivityState != BossActivityState.Stunned)
                {
                    return;
                }

                freezeHitCount++;
                if (freezeHitCount > 2)
                {
                    FreezeState = FrozenState.FreezeStarted;
                    freezeHitCount = 0;

                    // -- end any active attacks
                    cancelCurrentActions();

                    SpriteManager.PlaySound(SoundList.Sounds.EnemyOrKingGhostBaddieIsFrozenByEskoOrGlaci);
                }
                else if (freezeHitCount == 2)
                {
                    FreezeState = FrozenState.PartialFreeze2;
                }
                else if (freezeHitCount == 1)
                {
                    FreezeState = FrozenState.PartialFreeze1;
                }



                System.Diagnostics.Debug.WriteLine(String.Format("King Baddie freeze hit: {0}", freezeHitCount));
            }
        }
        #endregion

        private void cancelCurrentActions()
        {
            // Zeroing the timer and flagging a cancel makes the next Update that runs actions call
            // chooseNextAttack; the pitchfork round count restarts as well.
            cancelCurrentAction = true;
            remainingWaypointTime = TimeSpan.Zero;

            // useful for pitchfork attack
            pitchforkAttackCount = 0;
        }

        /// <summary>
        /// End freeze of current enemy.
        /// </summary>
        private void endFreeze()
        {
            FreezeState = FrozenState.FreezeEnding;
            // A one-day timer exceeds FreezeDuration, so the next Update thaws the boss with its
            // usual resets.
            freezeTimer = TimeSpan.FromDays(1);
        }

        #endregion
        
        #region Static constructor

        /// <summary>
        /// Vertices are listed counter-clockwise, the winding Farseer polygons expect. The ice
        /// block is wider than the boss: its top spans ±0.8 at 0.875, its lower corners sit at
        /// ±0.96 near -0.833, and a bottom point sits at (0, -0.875).
        /// </summary>
        static Boss()
        {
            // -- boss body vertices
            Vertices bossVerts = new Vertices();
            bossVerts.Add(new Vector2(0.6f, 0.4375f));
            bossVerts.Add(new Vector2(0, 0.875f));
            bossVerts.Add(new Vector2(-0.6f, 0.4375f));
            bossVerts.Add(new Vector2(-0.3f, -0.825f));
            bossVerts.Add(new Vector2(0.3f, -0.825f));
            BossVertices = bossVerts;

            // -- ice block vertices
            Vertices iceBlockVertices = new Vertices();
            iceBlockVertices.Add(new Vector2(iceBlockWidth, 0.875f));
            iceBlockVertices.Add(new Vector2(-iceBlockWidth, 0.875f));
            iceBlockVertices.Add(new Vector2(-iceBlockWidth * 1.2f, -0.8333334f));
            iceBlockVertices.Add(new Vector2(0, -0.875f));
            iceBlockVertices.Add(new Vector2(iceBlockWidth * 1.2f, -0.8333334f));
            IceBlockVertices = iceBlockVertices;

        }

        #endregion

    }
}
