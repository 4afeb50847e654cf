/*
 * Implements a walking enemy that patrols tile ground, turns back at walls and ledges, and can be
 * stunned, frozen into an ice block and killed in several ways that choose its death type, sound
 * and points. The constructor builds a scaled capsule body, sets collision filters on its fixtures
 * and hooks HandleCollision to them. Update runs everything per frame in a fixed order: delayed
 * death, boss lifetime, falling out of the level, queued ice-block fixture changes, ground
 * probing, fall damage, freeze and stun timers, and the patrol ray casts that set the walking
 * velocity. Freeze, OnEnemyStunned and the kill methods are called from outside and only change
 * state that the next Update acts on.
 */
using System;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using FarseerPhysics.Common;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;
using FreezeEverything.Model;
using FreezeEverything.Actors;
using FreezeEverything.Game;
using FreezeEverything.Actors.Enemies;
using static FreezeEverything.Game.SoundList;
using FreezeEverything.Actors.Projectiles;
using Microsoft.Xna.Framework.Audio;
using ProjectMercury;
using ProjectMercury.Emitters;

namespace FreezeEverything
{
    class Enemy : CapsuleModel
    {
        /// <summary>
        /// Stays BlueLevel until SetLevelType is called; Update and OnEnemyKilled treat BossLevel
        /// differently.
        /// </summary>
        private LevelType enemyLevelType = LevelType.BlueLevel;

        // Size Constants
        private const float iceBlockWidth = 1.35f;
        /// <summary>
        /// Both model sizes are multiplied by enemyScale in the constructor, and the width is also
        /// multiplied by widthScale, so a MonsterB at scale 1 is 0.7 wide and 1.171875 tall.
        /// </summary>
        public const float ModelWidth = 0.35f;
        public const float ModelHeight = 1.171875f;
        /// <summary>
        /// Used for every enemy type except MonsterB, which gets its own density from
        /// getEnemyDensity.
        /// </summary>
        public const float Density = 199.92381f;

        // Collision Constants
        public const Category EnemyCollisionCategory = Category.Cat1;
        /// <summary>
        /// The constructor writes Category.Cat2 straight into each fixture's filter, which is the
        /// same value as this constant.
        /// </summary>
        public const Category EnemyIceBlockCollisionCategory = Category.Cat2;

        /// <summary>
        /// Freeze loads this into freezeTimeout. Update counts it down: the state moves from
        /// FreezeStarted to Frozen once less than 2.5 s is left, to FreezeEnding under 0.5 s, and
        /// to Thawed at zero.
        /// </summary>
        public static readonly TimeSpan FreezeDuration = TimeSpan.FromSeconds(3);
        /// <summary>
        /// How long a Ferni-punched enemy keeps sliding before Update calls OnEnemyKilled a second
        /// time.
        /// </summary>
        private static readonly TimeSpan DEATH_DELAY = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// In seconds, compared against freezeTimeout.TotalSeconds in Update.
        /// </summary>
        public const float ThawDuration = 0.5f;

        // Movement and physics state
        private bool isObstacleAhead;
        /// <summary>
        /// The ray-cast callbacks set these. Update clears both before each pair of patrol casts
        /// and sets a walking velocity only when there is ground and no obstacle.
        /// </summary>
        private bool isGroundAhead;
        /// <summary>
        /// Refreshed on every grounded update after the fall check, so the fall distance is
        /// measured from the last place the enemy stood.
        /// </summary>
        private Vector2 lastGroundedPosition;
        /// <summary>
        /// While positive, the enemy does not walk; when it runs out, Direction flips.
        /// </summary>
        private TimeSpan waitTime;
        private Fixture iceBlockFixture;
        /// <summary>
        /// Built once in the constructor and reused each time the ice-block fixture is created.
        /// </summary>
        private Shape iceBlockShape;
        private bool _isFrozen;
        private FrozenState _freezeState;

        // Enemy variables
        public bool EnemyIsAlive { get; private set; }
        public bool IsStunned { get; private set; }
        public bool IsFrozen
        {
            get { return _isFrozen; }
        } 

        public bool IsBeingSquashed { get; private set; }
        public DeathType DeathType { get; private set; }
        /// <summary>
        /// Set when the enemy dies. During a delayed death, Update sets the horizontal velocity to
        /// three times its X value.
        /// </summary>
        public Vector2 DeathblowVector { get; set; }
        public Color Color { get; private set; }
        /// <summary>
        /// Multiplies walking speed. Freeze and OnEnemyStunned each add 1.0 to it, and no code
        /// shown here lowers it again.
        /// </summary>
        public float AngerMultiple
        {
            get { return angerMultiple; }
            set { angerMultiple = value; }
        }

        /// <summary>
        /// Base score of 1000. Punch kills can multiply it by 5 or 10 inside OnEnemyKilled.
        /// </summary>
        public static int PointsValue
        {
            get { return 1000; }
        }
        public bool IsEnflamed { get; private set; }
        public float BaddieScale { get; private set; }
        private bool isOnGround = false;

        /// <summary>
        /// The seed is fixed, so every enemy draws the same sequence. It only decides the 15%
        /// chance of the alive sound when the enemy turns.
        /// </summary>
        private Random random = new Random(666777);
        /// <summary>
        /// The FreezeState setter sets these flags, and Update applies them and clears them on its
        /// next pass.
        /// </summary>
        private bool createIceFixture = false;
        private bool destroyIceFixture = false;

        /// <summary>
        /// Counted down only on BossLevel, where SetLevelType shortens it to 5 seconds.
        /// </summary>
        private TimeSpan remainingLifeTime = TimeSpan.FromSeconds(1000.0);

        /// <summary>
        /// Set by a Ferni punch. From then on, Update only slides the enemy and counts
        /// delayedDeathTime towards DEATH_DELAY.
        /// </summary>
        private bool isDelayedDeath = false;
        private TimeSpan delayedDeathTime = TimeSpan.Zero;

        /// <summary>
        /// Records which player froze or stunned the enemy. OnEnemyKilled uses both values for
        /// punch-kill scoring, and thawing clears both.
        /// </summary>
        private PlayerType? frozeBy = null;
        
        private PlayerType? stunnedBy = null;
        public ParticleEffect FlameEffect = null;

        /// <summary>
        /// Restored as Color when the enemy thaws or its flame is put out.
        /// </summary>
        private Color baseLevelColor = Color.White;
        private Color tempFadeColor = Color.White;
        private TimeSpan colorFadeTime = TimeSpan.Zero;

        private float angerMultiple = 1.0f;
        /// <summary>
        /// Both timers count down in Update while the enemy is frozen or stunned.
        /// </summary>
        private TimeSpan stunTimeout = TimeSpan.Zero;
        private TimeSpan freezeTimeout = TimeSpan.Zero;
        
        /// <summary>
        /// Pause before an enemy that met a wall or ledge turns around.
        /// </summary>
        private readonly TimeSpan MaxWaitTime = TimeSpan.FromSeconds(1.0);
        /// <summary>
        /// 2.0 for MonsterB, else 1.0; it widens the patrol probes for the full-size case.
        /// </summary>
        private float widthScale = 1.0f;

        /// <summary>
        /// Casts run only while this is zero. The update at the end of the walking branch resets
        /// any non-negative value to zero, so starting from zero every update that reaches them
        /// casts.
        /// </summary>
        private int raycastCount = 0;
        private const int raycastInterval = 0;

        /// <summary>
        /// Applied as a horizontal velocity, not an impulse. It is cut to a third for MonsterB and
        /// MonsterD, so 0.9 × 0.33 = 0.297, and with AngerMultiple 2 that gives 0.594.
        /// </summary>
        private float MoveImpulse = 0.9f;

        /// <summary>
        /// Tracks the single looping close-by sound instance so PlayEnemyCloseSound does not stack
        /// copies.
        /// </summary>
        private bool isEnemyCloseSoundPlaying = false;
        private SoundEffectInstance enemyCloseInstance = null;

        /// <summary>
        /// Static because it is called in the base-constructor arguments, where instance members
        /// are not available.
        /// </summary>
        private static float getEnemyDensity(EnemyType enemyType)
        {
            if (enemyType == EnemyType.MonsterB)
                return 1999.2382f;
            return Density;
        }

        /// <summary>
        /// Static for the same reason; the constructor also stores the result in widthScale.
        /// </summary>
        private static float getEnemyWidthScale(EnemyType enemyType)
        {
            if (enemyType == EnemyType.MonsterB)
                return 2.0f;
            return 1.0f;
        }

        /// <summary>
        /// The last base argument passes true for enemies scaled below 1.0. The width, height and
        /// density are worked out from the type and scale before the body exists.
        /// </summary>
        public Enemy(World physicsWorld, Vector2 position,
            EnemyType enemyType, float enemyScale)
            : base(physicsWorld, position,
            ModelWidth * enemyScale * getEnemyWidthScale(enemyType),
            ModelHeight * enemyScale,
            getEnemyDensity(enemyType), enemyScale < 1.0f)
        {
            // Keeps the capsule upright however it is pushed.
            Body.FixedRotation = true;

            DeathType = DeathType.NormalDeath;
            
            // Only the fixtures that exist now are hooked; the ice-block fixture created later in
            // Update gets no handler and no filter here.
            foreach (Fixture fixture in Body.FixtureList)
            {
                fixture.OnCollision +=
                    new OnCollisionEventHandler(HandleCollision);              
                
                fixture.CollisionFilter.CollisionCategories = Category.Cat2;
                fixture.CollisionFilter.CollidesWith = CoCats.CollidesWith(
                        Category.Cat2,
                        Category.Cat1,
                        Category.Cat5,
                        Category.Cat3,
                        Category.Cat8);
            }

            BaddieScale = enemyScale;

            // MonsterC starts enflamed and orange, so its first Freeze only puts the flame out;
            // MonsterA keeps the defaults.
            switch(enemyType)
            {
                case EnemyType.MonsterA:
                    break;
                case EnemyType.MonsterB:
                    MoveImpulse *= 0.33f;
                    break;
                case EnemyType.MonsterC:
                    IsEnflamed = true;
                    Color = Color.Orange;
                    break;
                case EnemyType.MonsterD:
                    MoveImpulse *= 0.33f;
                    break;
            }

            widthScale = getEnemyWidthScale(enemyType);

            // The ice block is scaled by enemyScale only, not by the MonsterB width factor.
            Vertices iceBlockVertices = GetIceBlockVertices(enemyScale);
            iceBlockShape = new PolygonShape(iceBlockVertices, 1.0f);

            EnemyType = enemyType;

            EnemyIsAlive = true;
            IsStunned = false;
            _isFrozen = false;
            _freezeState = FrozenState.Thawed;
        }

        public EnemyType EnemyType { get; private set; }

        public ActorDirection Direction { get; private set; }

        /// <summary>
        /// The five points run counter-clockwise. The top edge sits at half the model height
        /// (0.5859375) and the bottom widens to ±0.4725, the same half-width the ground probe uses
        /// while frozen.
        /// </summary>
        private static Vertices GetIceBlockVertices(float scale)
        {
            Vertices vertices = new Vertices();

            vertices.Add(new Vector2(0.39375f, 0.5859375f) * scale);
            vertices.Add(new Vector2(-0.39375f, 0.5859375f) * scale);

            vertices.Add(new Vector2(-0.4725f, -0.55803572f) * scale);
            vertices.Add(new Vector2(0.0f, -0.5859375f) * scale);
            vertices.Add(new Vector2(0.4725f, -0.55803572f) * scale);

            return vertices;
        }

        public FrozenState FreezeState
        {
            get { return _freezeState; }
            // A changed state only queues fixture work. Switching from Thawed to FreezeStarted
            // queues creation when no ice block exists, or cancels a queued removal when one does,
            // and switching to Thawed queues removal when one does. Every state except Thawed
            // counts as frozen.
            private set
            {
                // Assigning the current state does nothing, so Update can set Frozen on every
                // frame without queueing fixture work again.
                if (_freezeState != value)
                {
                    if (iceBlockFixture != null && value == FrozenState.Thawed)
                    {
                        createIceFixture = false;
                        destroyIceFixture = true;
                    }
                    else if (value == FrozenState.FreezeStarted)
                    {
                        createIceFixture = iceBlockFixture == null;
                        destroyIceFixture = false;
                    }

                    _isFrozen = value != FrozenState.Thawed;
                    _freezeState = value;
                }
            }
        }

        /// <summary>
        /// Sets the tint that the enemy returns to after a thaw or a lost flame, and assigns it to
        /// Color at once. On BossLevel it also gives the enemy a 5-second life.
        /// </summary>
        public void SetLevelType(LevelType levelType)
        {
            enemyLevelType = levelType;

            switch (levelType)
            {
                case FreezeEverything.Game.LevelType.GreenLevel:
                    baseLevelColor = Color.LightGreen;
                    break;
                case FreezeEverything.Game.LevelType.YellowLevel:
                    baseLevelColor = Color.Yellow;                
                    break;
                case FreezeEverything.Game.LevelType.OrangeLevel:
                    baseLevelColor = Color.DarkOrange;
                    break;
                case FreezeEverything.Game.LevelType.IndigoLevel:
                    baseLevelColor = Color.PaleTurquoise;
                    break;
                case FreezeEverything.Game.LevelType.BlueLevel:
                    baseLevelColor = Color.CornflowerBlue;
                    break;
                case FreezeEverything.Game.LevelType.VioletLevel:
                    baseLevelColor = Color.Violet;
                    break;
                case FreezeEverything.Game.LevelType.RedLevel:
                    baseLevelColor = Color.IndianRed;
                    break;
                case FreezeEverything.Game.LevelType.BossLevel:
                    baseLevelColor = new Color(0.2f, 0.2f, 0.2f, 1.0f);
                    remainingLifeTime = TimeSpan.FromSeconds(5);
                    break;
                default:
                    baseLevelColor = Color.White;
                    break;
            }

            Color = baseLevelColor;
        }

        /// <summary>
        /// The return value tells Farseer whether to keep the contact. Returning false lets bodies
        /// pass through each other, which happens for dead or inactive enemies and for two enemies
        /// that are both unfrozen.
        /// </summary>
        bool HandleCollision(Fixture enemyFixture, Fixture fixtureB, Contact contact)
        {
            if (!contact.Enabled)
                return false;

            if (!EnemyIsAlive || !IsActiveInGame || !IsActiveInPhysics)
            {
                // Enemy is dead. Don't let it interact with other  things.
                return false;
            }

            // Every non-enemy body gets a normal contact; the rest of the method assumes the other
            // body's UserData is its Enemy.
            if (!(fixtureB.Body.UserData is Enemy))
                return true;
                
            Enemy otherEnemy = fixtureB.Body.UserData as Enemy;
            if (IsFrozen || otherEnemy.IsFrozen)
            {
                // Y grows upward here, so this checks that the other enemy is below this one and
                // within 0.175 horizontally. For example, if this bottom is 5.0 and the other top
                // is 5.05, then 4.95 < 5.0, so a frozen enemy crushes it and falls through.
                if (fixtureB.Body.Position.Y < Body.Position.Y)
                {
                    if (Math.Abs(Body.Position.X - fixtureB.Body.Position.X) <
                        (ModelWidth / 2))  // freeze-squashy
                    {
                        if (IsFrozen &&
                            otherEnemy.Bounds.Top - 0.1f < this.Bounds.Bottom)
                        {
                            otherEnemy.OnEnemyCrushed(this);
                            return false;
                        }
                    }
                }
                
                return true;                
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returning the fraction clips the ray at the first tile or enemy hit, and -1 ignores the
        /// fixture and lets the ray go on.
        /// </summary>
        private float ObstacleRayCastCallback(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if (fixture.Body.UserData is Tile || fixture.Body.UserData is Enemy)
            {
                isObstacleAhead = true;
                return fraction;
            }

            return -1.0f; // Continue.
        }


        /// <summary>
        /// Only tiles count as ground ahead; other enemies are skipped.
        /// </summary>
        private float GroundAheadRayCastCallback(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if (fixture.Body.UserData is Tile)
            {
                isGroundAhead = true;
                return fraction;
            }

            return -1.0f; // Continue.
        }


        /// <summary>
        /// Returning -1 passes over every fixture that is not a tile, this enemy's own included, so
        /// the ray goes on to the ground.
        /// </summary>
        private float groundRayCastCallback(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if (fixture.Body.UserData != this)
            {
                if (fixture.Body.UserData is Tile)
                {
                    isOnGround = true;
                    return fraction;
                }
            }

            return -1.0f;
        }

        /// <summary>
        /// The order matters. A delayed death must run before the EnemyIsAlive check, because a
        /// Ferni-punched enemy is still marked alive while it slides.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (isDelayedDeath)
            {
                delayedDeathTime += gameTime.ElapsedGameTime;

                // Keep on moving after player touched baddie
                Body.LinearVelocity = new Vector2(DeathblowVector.X * 3, Body.LinearVelocity.Y);
                
                // The second call passes this enemy as the killer, so OnEnemyKilled takes the
                // isDelayedDeath branch, sets MidRangeDeath and awards points. Later frames still
                // slide the body, but the call returns at its guard.
                if (delayedDeathTime >= DEATH_DELAY)
                {
                    OnEnemyKilled(this);
                }
                return;
            }

            if (!EnemyIsAlive)
            {
                return;
            }

            // A boss-level enemy that times out is only deactivated: no kill sound, no points and
            // no DeathType change.
            if (enemyLevelType == LevelType.BossLevel)
            {
                remainingLifeTime -= gameTime.ElapsedGameTime;
                if (remainingLifeTime < TimeSpan.Zero)
                {
                    EnemyIsAlive = false;
                    IsActiveInGame = false;
                    IsActiveInPhysics = false;
                }
            }

            // if we've fallen very far off-screen...
            if (this.Position.Y < -5.0f)
            {
                // Below Y -5, an enemy reappears at Y 12 while Glaci is the active player.
                // Otherwise it only dies once it is below -50, as a null kill that plays the
                // fall-splat sound.
                if (GameplayScreen.CurrentGameProgress.ActivePlayerType == PlayerType.Glaci)
                {
                    Position = new Vector2(Position.X, 12.0f);
                }
                // otherwise, kill ourselves.
                else if (this.Position.Y < -50.0f)
                {
                    OnEnemyKilled(null);
                    return;
                }
            }

            // Queued by the FreezeState setter. Creating a second ice block is treated as an
            // error.
            if (createIceFixture)
            {
                if (iceBlockFixture != null)
                {
                    throw new InvalidOperationException("Trying to create an ice block fixture but it already exists!");
                }

                iceBlockFixture = Body.CreateFixture(iceBlockShape);
                createIceFixture = false;
            }

            if (destroyIceFixture)
            {
                if (iceBlockFixture == null)
                {
                    throw new InvalidOperationException("Trying to destroy ice block fixture but it does not exist.");
                }

                if (iceBlockFixture != null)
                {
                    Body.DestroyFixture(iceBlockFixture);
                }

                destroyIceFixture = false;
                iceBlockFixture = null;
            }

            // Casts 0.15 down from the bottom at one side, 0.1 beyond the body's edge, then at the
            // other side if the first missed. The offset is 0.275 thawed and 0.5725 frozen so the
            // probe clears the wider ice block.
            if (raycastCount == 0)
            {
                isOnGround = false;

                float fudge = 0.15f;
                float radius = 0.1f + (_isFrozen ? 0.4725f : ModelWidth / 2.0f);
                float xPos = this.Position.X - radius;
                Vector2 steadyPoint = new Vector2(xPos, this.Bounds.Bottom);
                Vector2 dippedPoint = new Vector2(xPos, this.Bounds.Bottom - fudge);
                physicsWorld.RayCast(groundRayCastCallback, steadyPoint, dippedPoint);
                if (!isOnGround)
                {
                    steadyPoint.X = this.Position.X + radius;
                    dippedPoint.X = this.Position.X + radius;
                    physicsWorld.RayCast(groundRayCastCallback, steadyPoint, dippedPoint);
                }
            }

            // If we've fallen a bit, then kill ourselves.
            if (isOnGround && lastGroundedPosition.Y - Position.Y > 2.0f)
            {
                // Frozen guys are just too delicate :(
                if (IsFrozen || lastGroundedPosition.Y - Position.Y > 3.0f)
                {
                    OnEnemyCrushed(null);
                    return;
                }
            }

            if (isOnGround)
            {
                lastGroundedPosition = Position;
            }

            // Both timers run whenever either effect is active. A frozen or stunned enemy skips
            // the walking branch, so it neither sets its own velocity nor casts patrol rays.
            if (IsFrozen || IsStunned)
            {
                stunTimeout = stunTimeout.Add(-gameTime.ElapsedGameTime);
                freezeTimeout = freezeTimeout.Add(-gameTime.ElapsedGameTime);
                // A thaw only happens on the ground. In the air with under 0.5 s left, the third
                // branch puts a FreezeEnding enemy back to Frozen, so it stays frozen until it
                // lands.
                if (IsFrozen && isOnGround && freezeTimeout.TotalSeconds <= 0.0)
                {
                    FreezeState = FrozenState.Thawed;
                    Color = baseLevelColor;
                    frozeBy = null;
                    stunnedBy = null;
                }
                else if (IsFrozen && isOnGround && freezeTimeout.TotalSeconds < ThawDuration)
                {
                    FreezeState = FrozenState.FreezeEnding;
                }
                else if (IsFrozen && freezeTimeout.TotalSeconds < FreezeDuration.TotalSeconds - ThawDuration)
                {
                    FreezeState = FrozenState.Frozen;
                }

                // While still frozen, stunnedBy is kept so a later punch can still see both
                // frozeBy and stunnedBy.
                if (stunTimeout.TotalSeconds <= 0.0)
                {
                    IsStunned = false;
                    if (!IsFrozen)
                    {
                        stunnedBy = null;
                    }
                }
            }
            else
            {
                // The waiting enemy gets no velocity from here, so the physics body keeps whatever
                // velocity it has.
                if (waitTime > TimeSpan.Zero)
                {
                    waitTime -= gameTime.ElapsedGameTime;

                    // if waiting ended...
                    if (waitTime <= TimeSpan.Zero)
                    {                
                        // Go the other way.
                        Direction = (ActorDirection)(1 - (int)Direction);

                        // About one turn in seven plays the alive sound.
                        if (this.random.NextDouble() < 0.15)
                        {
                            SpriteManager.PlaySound(Sounds.BaddiesAreAliveInTheLevel);
                        }
                    }
                }
                else
                {
                    if (raycastCount == 0)
                    {
                        // A full-size enemy casts a slanted obstacle ray and a short forward-down
                        // ground ray. Facing right with widthScale 1, the obstacle ray runs from
                        // X+0.075 near the bottom to X+0.275 near the top, and the ground ray from
                        // X+0.0875 to X+0.105.
                        if (BaddieScale == 1.0f)
                        {
                        isObstacleAhead = false;
                        isGroundAhead = false;

                        float offsetX = ModelWidth * widthScale / 2 * (Direction == ActorDirection.Right ? +1 : -1);
                        float offsetY = 0.1f * (Direction == ActorDirection.Right ? +1 : -1);

                        Vector2 point1 = new Vector2(
                            Position.X + offsetX - offsetY,
                            Bounds.Bottom + 0.15f);

                        Vector2 point2 = new Vector2(
                            Position.X + offsetX + offsetY,
                            Bounds.Top - 0.15f);

                        physicsWorld.RayCast(ObstacleRayCastCallback, point1, point2); // Will not catch vertices.

                        offsetX = ModelWidth * widthScale / 4 * (Direction == ActorDirection.Right ? +1 : -1);

                        point1 = new Vector2(
                            Position.X + offsetX,
                            Bounds.Bottom + 0.1f);

                        point2 = new Vector2(
                            Position.X + offsetX * 1.2f,
                            Bounds.Bottom - 0.1f);

                        physicsWorld.RayCast(GroundAheadRayCastCallback, point1, point2); // Will not catch vertices.
                        }
                        else
                        {
                            isObstacleAhead = false;
                            isGroundAhead = false;

                            // Enemies of any other scale probe just outside their bounds instead:
                            // the obstacle ray runs from 0.1 to 0.2 past the leading edge, and the
                            // ground ray drops straight down 0.1 beyond that edge.
                            float xAt = Direction == ActorDirection.Right ? Bounds.Right + 0.1f : Bounds.Left - 0.1f;
                            float xPastAt = (Direction == ActorDirection.Right ? Bounds.Right + 0.2f : Bounds.Left - 0.2f);

                            Vector2 point1 = new Vector2(xAt, Position.Y + 0.5f);

                            Vector2 point2 = new Vector2(xPastAt, Position.Y - 0.1f);
                            physicsWorld.RayCast(ObstacleRayCastCallback, point1, point2); // Will not catch vertices.

                            point1 = new Vector2(xAt, Bounds.Bottom + 0.1f);
                            point2 = new Vector2(xAt, Bounds.Bottom - 0.1f);

                            // Will catch vertices.
                            physicsWorld.RayCast(GroundAheadRayCastCallback, point1, point2);
                        }

                        // A wall or a missing floor starts the one-second wait, after which the
                        // direction flips.
                        if (isObstacleAhead || !isGroundAhead)
                        {
                            waitTime = MaxWaitTime;
                        }
                    }

                    if (!isObstacleAhead && isGroundAhead)
                    {
                        // Only the horizontal velocity is replaced, so gravity still acts on Y.
                        Body.LinearVelocity = new Vector2(MoveImpulse * ((Direction == ActorDirection.Right) ? angerMultiple : -angerMultiple), Body.LinearVelocity.Y);
                    }
                }

                raycastCount = raycastCount >= 0 ? 0 : raycastCount + 1;
            }
        }

        /// <summary>
        /// Marks the enemy as squashed before running the normal kill. Frozen enemies landing on
        /// others and hard falls both come here.
        /// </summary>
        public void OnEnemyCrushed(PhysicsModel crusher)
        {
            this.IsBeingSquashed = true;
            OnEnemyKilled(crusher);
        }

        /// <summary>
        /// The EnemyIsAlive guard makes repeated kills no-ops. Only the Ferni-punch path sets it
        /// back to true, so that the delayed second call from Update can finish the kill.
        /// </summary>
        public void OnEnemyKilled(PhysicsModel killedBy)
        {
            if (!EnemyIsAlive)
            {
                return;
            }

            int pointsValue = PointsValue;

            EnemyIsAlive = false;

            IsActiveInPhysics = false;

            // Unhooks the collision handler from every fixture so the body can no longer crush or
            // block other enemies.
            foreach (Fixture fixture in Body.FixtureList)
            {
                fixture.OnCollision -= new FarseerPhysics.Dynamics.OnCollisionEventHandler(HandleCollision);
            }

            if (enemyLevelType == LevelType.BossLevel)
            {
                IsActiveInGame = false;
            }

            // Here's something to account for different kill types.
            Sounds? theSound = Sounds.YouKillABaddie;
            // A powered-up player kill shows the enemy frozen and white and launches it 0.5
            // sideways in the player's direction and 1 up. Because this makes IsFrozen true, the
            // kill sound is then suppressed below.
            if (killedBy is Player && (killedBy as Player).IsPoweredUp)
            {
                FreezeState = FrozenState.Frozen;
                Color = Color.White;
                float hOffset = ((killedBy as Player).Direction == ActorDirection.Right) ? 0.5f : -0.5f;
                DeathblowVector = new Vector2(hOffset, 1);
            }
            else if (killedBy is Punch)
            {
                Punch asPunch = killedBy as Punch;
                // A punch from Ferni does not kill at once. It marks the death as delayed and
                // keeps the enemy alive and in physics, so Update keeps sliding it for DEATH_DELAY
                // before calling OnEnemyKilled again. The EnemyIsAlive check at the top lets that
                // second call through, and points are given only on that call.
                if (asPunch.OwnerType == PlayerType.Ferni)
                {
                    DeathblowVector = new Vector2(killedBy.Body.LinearVelocity.X / 10.0f, 0.3f);
                    isDelayedDeath = true;
                    IsActiveInPhysics = true;
                    EnemyIsAlive = true;
                }
                else
                {
                    // Scoring for other punchers: 10000 if the enemy was both frozen and stunned.
                    // Otherwise 5000 for Glaci on an Esko-frozen enemy, or for Esko on any enemy
                    // not frozen by Glaci, including one never frozen, because a null frozeBy is
                    // not Glaci.
                    if (frozeBy != null && stunnedBy != null)
                    {
                        pointsValue *= 10;
                    }
                    else if ((asPunch.OwnerType == PlayerType.Glaci &&
                            frozeBy == PlayerType.Esko) ||
                            (asPunch.OwnerType == PlayerType.Esko &&
                            frozeBy != PlayerType.Glaci))
                    {
                        pointsValue *= 5;
                    }
                }
            }
            else if (isDelayedDeath)
            {
                DeathType = FreezeEverything.Actors.Enemies.DeathType.MidRangeDeath;
            }
            else if (killedBy is FreezeBlast)
            {
                FreezeBlast asBlast = (FreezeBlast)killedBy;

                // Only Ferni's blasts choose the death by distance travelled: under 3 obliterates
                // it and adds a blow vector, under 8.5 is mid range, anything further is long
                // range. Other owners keep NormalDeath.
                if (asBlast.OwnerType == PlayerType.Ferni)
                {
                    if (asBlast.DistanceTravelled < 3.0f)
                    {
                        DeathType = FreezeEverything.Actors.Enemies.DeathType.ObliteratedDeath;
                        DeathblowVector = new Vector2(killedBy.Body.LinearVelocity.X / 13.3f, 1.0f);
                    }
                    else if (asBlast.DistanceTravelled < 8.5f)
                    {
                        DeathType = FreezeEverything.Actors.Enemies.DeathType.MidRangeDeath;
                    }
                    else
                    {
                        DeathType = FreezeEverything.Actors.Enemies.DeathType.LongRangeDeath;
                    }
                }
            }
            else if (killedBy is FishProjectile)
            {
                DeathType = FreezeEverything.Actors.Enemies.DeathType.MidRangeDeath;
            }
            else if (killedBy == null)
            {
                theSound = Sounds.BaddieFallsandSplats;
            }

            if (this.IsFrozen)
            {
                theSound = null;
            }

            if (theSound != null)
            {
                SpriteManager.PlaySound((Sounds)theSound);
                theSound = null;
            }

            // Skipped on the first Ferni-punch call, where EnemyIsAlive was set back to true, so
            // points are given once, on the delayed call.
            if (GivePoints != null && !EnemyIsAlive)
            {
                GivePoints(this.Position, pointsValue);
            }
        }

        /// <summary>
        /// Each call replaces the stun time and adds 1 to angerMultiple. Stunners other than Punch
        /// or FishProjectile leave stunnedBy unchanged, and for example two stuns raise the walking
        /// speed from 0.9 to 2.7.
        /// </summary>
        internal void OnEnemyStunned(PhysicsModel stunner, TimeSpan stunTime)
        {
            IsStunned = true;
            stunTimeout = stunTime;
            if (stunner is Punch)
            {
                stunnedBy = (stunner as Punch).OwnerType;
            }
            else if (stunner is FishProjectile)
            {
                stunnedBy = (stunner as FishProjectile).OwnerType;
            }

            angerMultiple += 1.0f;
        }

        /// <summary>
        /// Drops a finished instance first, then starts a new one. While the instance is still
        /// playing, repeated calls do nothing.
        /// </summary>
        public void PlayEnemyCloseSound()
        {
            if (isEnemyCloseSoundPlaying && enemyCloseInstance != null && enemyCloseInstance.State != SoundState.Playing)
            {
                isEnemyCloseSoundPlaying = false;
                enemyCloseInstance.Stop();
                enemyCloseInstance = null;
            }

            if (!isEnemyCloseSoundPlaying)
            {
                enemyCloseInstance = SpriteManager.PlaySound(Sounds.BaddieBadIsREALLYCLOSEToYou_WhenBaddieIsStunned_KingBaddieStunned, false);
                isEnemyCloseSoundPlaying = true;
            }
        }

        /// <summary>
        /// Already-frozen enemies are ignored and do not gain anger. An enflamed enemy gains anger
        /// and loses its flame but is not frozen, so a second Freeze is needed. Otherwise the
        /// 3-second freeze starts, which queues the ice block. Glaci tints the enemy pink, and any
        /// other freezer is recorded as Esko.
        /// </summary>
        internal void Freeze(PlayerType freezer, TimeSpan freezeTime)
        {
            if (IsFrozen)
            {
                return;
            }           

            angerMultiple += 1.0f;

            if (IsEnflamed)
            {
                IsEnflamed = false;
                Color = baseLevelColor;

                return;
            }

            freezeTimeout = FreezeDuration;
            FreezeState = FrozenState.FreezeStarted;
            if (freezer == PlayerType.Glaci)
            {
                Color = Color.HotPink;
                frozeBy = PlayerType.Glaci;
            }
            else
            {
                Color = Color.LightBlue;
                frozeBy = PlayerType.Esko;
            }

            SpriteManager.PlaySound(Sounds.EnemyOrKingGhostBaddieIsFrozenByEskoOrGlaci);
        }
    }
}
