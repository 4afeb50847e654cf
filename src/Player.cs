/*
 * Models a player character as a physics capsule that reads controller and keyboard input, moves
 * and jumps, runs timed punch, freeze and pole attacks, and handles death, revival, power-up and
 * ablaze states. Each frame HandleInput probes for ground with two short downward ray casts, then
 * turns new button presses into begin flags, attack timers and a movement value. Update then
 * applies velocity and advances the three attack state machines that consume those flags and
 * timers. Collisions arrive through HandleCollision, which kills enemies or the player, collects
 * gems and, for a dead player, starts revival when a living player touches it. Power-up and ablaze
 * cancel each other and share one looping sound effect.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Collision;
using FarseerPhysics;
using FreezeEverything.Actors;
using Microsoft.Xna.Framework.Input;
using FreezeEverything.Game;
using FreezeEverything.Model;
using ProjectMercury;
namespace FreezeEverything
{
    class Player : CapsuleModel
    {
        public const float ModelWidth = 0.3f;
        public const float ModelHeight = 1.171875f;

        const float MaxPowerUpTime = 6.0f;

        const float JumpImpulse = 600;
        const float MoveImpulse = 4.6f;
        public const float Density = 170.66666f;

        const float MoveStickScale = 1.0f;
        const Buttons JumpButton = Buttons.A;

        const Buttons FreezeButton = Buttons.X;
        public const float MaxAttackTime = 0.5f;
        public const float MaxFreezeTime = 0.5f;
        public const float MaxPoleTime = 0.5f;

        static readonly Vertices PlayerVertices;

        public delegate void PlayerRevivedEventHandler(Player player);

        public bool IsPlayerAlive { get { return isPlayerAlive; } }
        bool isPlayerAlive;

        public bool IsBeingRevived
        {
            get { return isBeingRevived; }
            set { 
                isBeingRevived = value; 
            }
        }
        KeyboardState previousKeyboardState = Keyboard.GetState();
        bool isBeingRevived = false;

        /// <summary>
        /// A dead player touched by a living one comes back once more than this much game time has
        /// built up while isBeingRevived stays set.
        /// </summary>
        static readonly TimeSpan REVIVE_DELAY = TimeSpan.FromMilliseconds(333);

        TimeSpan reviveTime = TimeSpan.Zero;

        /// <summary>
        /// Multiplied into the velocity of a dead body each frame: horizontal speed decays by 5%
        /// per frame (0.95^14 is about 0.49, so roughly half after 14 frames), while vertical speed
        /// is left to gravity.
        /// </summary>
        static readonly Vector2 DeathFriction = new Vector2(0.95f, 1);

        public int NextLife = 10000;

        public TimeSpan DeadTime { get; private set; }

        float powerUpTime;
        float ablazeTime;
        float movement;
        public Vector2 StartPosition { get; set; }

        public PlayerType PlayerType { get; private set; }

        public ActorDirection Direction { get; private set; }
        
        byte ablazeVibeCode = 0;
        bool ablazeStarted = false;
        
        public ParticleEffect FlameEffect = null;
        public ParticleEffect PowerUpEffect = null;

        public bool IsAblaze { get { return ablazeTime > 0; } }
        public bool IsPoweredUp { get { return powerUpTime > 0; } }
        PlayerIndex? controllerIndex = null;

        /// <summary>
        /// Falls back to PlayerIndex.One when no controller index is stored.
        /// </summary>
        public PlayerIndex ControllerIndex
        {
            get { return controllerIndex.HasValue ? controllerIndex.Value : PlayerIndex.One; }
        }

        GamePadState PrevState = GamePad.GetState(LoadingScreen.CurrentController.Value);

        bool beginAttack = false;
        bool beginFreeze = false;
        bool beginPoling = false;

        public bool IsOnGround { get; private set; }

        public AttackState PunchAttackState { get; private set; }
        public bool IsDownwardPunch { get; private set; }

        /// <summary>
        /// A fixed 3000 ms, whatever the player's state.
        /// </summary>
        public TimeSpan FreezeDuration { get { return TimeSpan.FromMilliseconds(3000); } }
        public AttackState FreezeAttackState { get; private set; }
        public AttackState PoleAttackState { get; private set; }

        public float AttackTime;
        public float FreezeTime;
        public float PoleTime;

        bool isAfterShootPlaying = false;

        public Vector2 PreviousPosition { get; protected set; }


        /// <summary>
        /// Builds the capsule body, configures every fixture for collisions and sets all three
        /// attack states to idle before Reset places the player alive at the start position.
        /// </summary>
        public Player(World physicsWorld, Vector2 position, PlayerType playerType, PlayerIndex controllingPlayer) : base(physicsWorld, position, ModelWidth, ModelHeight, Density)
        {
            StartPosition = position;

            // The capsule stays upright, so the feet ray casts in HandleInput always point
            // straight down.
            Body.FixedRotation = true;

            Body.FixtureList.ForEach(f =>
            {
                // Zero friction means contacts never drag on the player; horizontal speed is set
                // directly in Update each step anyway.
                f.Friction = 0;
                f.CollisionFilter.CollisionCategories = Category.Cat1;
                f.CollisionFilter.CollidesWith =
                Actors.CoCats.Except(Category.All, new[]
				                                       {
				                                           Category.Cat5
				                                       });
                // Every fixture reports to HandleCollision, whose return value decides whether
                // Farseer keeps the contact.
                f.OnCollision += HandleCollision;
            });

            PlayerType = playerType;
            controllerIndex = controllingPlayer;

            IsDownwardPunch = false;

            PoleAttackState = AttackState.NotAttacking;
            FreezeAttackState = AttackState.NotAttacking;
            PunchAttackState = AttackState.NotAttacking;

            Reset(position);
        }

        /// <summary>
        /// Returning false cancels the contact, so the bodies pass through each other; returning
        /// true lets the collision resolve normally.
        /// </summary>
        bool HandleCollision(Fixture playerFixture, Fixture fixtureB, FarseerPhysics.Dynamics.Contacts.Contact contact)
        {
            if (!contact.Enabled)
                return false;

            // A dead player passes through everything but tiles, so the body still rests on the
            // level. Touching a living player is what starts revival.
            if (!isPlayerAlive)
            {
                // Contact with a living player only raises the revival flag and does not push the
                // bodies apart; Update does the actual reviving after REVIVE_DELAY.
                if (fixtureB.Body.UserData is Player && (fixtureB.Body.UserData as Player).IsPlayerAlive)
                {
                    isBeingRevived = true;
                    return false;
                }
                else if (fixtureB.Body.UserData is Tile)
                    return true;
                else
                {
                    contact.Enabled = false;
                    return false;
                }


            }

            // An unfrozen enemy dies when the player is powered up; while ablaze the player is
            // immune and nothing happens; otherwise an enflamed enemy sets the player ablaze for 3
            // s and any other enemy kills the player.
            if (fixtureB.Body.UserData is Enemy)
            {
                Enemy enemy = fixtureB.Body.UserData as Enemy;
                if (enemy.IsFrozen)
                {
                    // Just kick the frozen enemy, unless the player stands on top of it.
                    if (enemy.Position.Y > Bounds.Bottom)
                    {
                        enemy.OnEnemyKilled(this);
                    }
                }
                else
                {
                    if (IsPoweredUp)
                    {
                        enemy.OnEnemyKilled(this);
                    }
                    else if (!IsAblaze)
                    {
                        if (enemy.IsEnflamed)
                            Ablaze(3);
                        else
                        {
                            // Enemy kills you
                            OnPlayerKilled(enemy); // dies
                            contact.Enabled = false; // and to preven the global player collision
                            // because enemy kills player other objects shouldn't notice the collosion so return -> false
                            return false;
                        }
                    }

                }
            }
            else if (fixtureB.Body.UserData is Gem)
            {
                Gem gem = fixtureB.Body.UserData as Gem;
                if (gem.Type == GemType.PowerUp)
                {
                    PowerUp();
                }
                else if (gem.Type == GemType.Ablaze)
                {
                    Ablaze();
                }
                // The gem is deactivated whatever its type, even when it is neither a power-up nor
                // an ablaze gem.
                gem.IsActiveInGame = false;
            }
            return true;
        }

        /// <summary>
        /// Puts the player back at a position, alive, idle and facing right, and clears ablaze
        /// along with its vibration.
        /// </summary>
        public void Reset(Vector2 position)
        {
            this.Position = position;
            isPlayerAlive = true;
            // Grants 2 seconds of power-up after every reset, so any unfrozen enemy touched in
            // that window dies instead of killing the player.
            powerUpTime = 2;
            ablazeTime = 0;
            ablazeStarted = false;
            GamepadManager.Stop(ablazeVibeCode);
            Body.LinearVelocity = Vector2.Zero;
            Body.Enabled = true;
            Body.Awake = true;

            DeadTime = TimeSpan.Zero;

            Direction = ActorDirection.Right;
        }

        /// <summary>
        /// Ray cast callback. Returning -1 passes over the fixture and returning fraction clips the
        /// ray at the hit. The player's own body is ignored. Only tiles and frozen enemies count as
        /// ground, so the player can stand on frozen enemies.
        /// </summary>
        float jumpRayCastCallback(Fixture fixture, Vector2 point, Vector2 normal, float fraction)
        {
            if (fixture.Body.UserData == this)
                return -1;

            if (fixture.Body.UserData is Tile)
            {
                IsOnGround = true;
                return fraction;
            }

            if (fixture.Body.UserData is Enemy)
            {
                Enemy enemy = fixture.Body.UserData as Enemy;
                if (enemy.IsFrozen)
                {
                    IsOnGround = true;
                    return fraction;
                }
            }


            return -1;
        }

        /// <summary>
        /// Reads input for one frame. Ground detection runs even for a dead player so IsOnGround
        /// stays current, but every action below is skipped while dead.
        /// </summary>
        public override void HandleInput(InputState inputState)
        {
            base.HandleInput(inputState);

            // IsOnGround is cleared here and only set back to true by jumpRayCastCallback, so it
            // reflects only this frame's ray casts.
            IsOnGround = false;
            // The feet sit 0.15 either side of centre, half of ModelWidth, so the rays probe both
            // edges of the capsule.
            float leftFeetX = Position.X - 0.15f;
            float rightFeetX = Position.X + 0.15f;

            //cast left feet down
            Vector2 rayStart = new Vector2(leftFeetX, Bounds.Bottom);
            Vector2 rayEnd = new Vector2(leftFeetX, Bounds.Bottom - 0.1f);
            
            // Each ray runs 0.1 downward from the bottom of the bounds; a tile or frozen enemy
            // within that gap counts as ground.
            physicsWorld.RayCast(jumpRayCastCallback, rayStart, rayEnd);


            //if no hit on left feet, check right feet
            if (!IsOnGround)
            {
                rayStart = new Vector2(rightFeetX, Bounds.Bottom);
                rayEnd = new Vector2(rightFeetX, Bounds.Bottom - 0.1f);
                physicsWorld.RayCast(jumpRayCastCallback, rayStart, rayEnd);
            }

            if (!isPlayerAlive)
                return;

            PlayerIndex player;

            // Pole and freeze cannot start while ablaze; the punch below still can, though Update
            // clears any attack state while ablaze.
            if (!IsAblaze)
            {


                if (inputState.IsNewButtonPress(Buttons.Y, controllerIndex, out player) ||
                inputState.IsNewKeyPress(Keys.Y, controllerIndex, out player))
                {
                    // A new press only starts a pole attack once the previous one has fully
                    // finished, so holding or mashing the button cannot restart it mid-swing.
                    if (PoleTime <= 0 && PoleAttackState == AttackState.NotAttacking)
                    {
                        beginPoling = true;
                        PoleTime = MaxPoleTime;
                    }

                }

                if (inputState.IsNewButtonPress(Buttons.X, controllerIndex, out player) ||
                                    inputState.IsNewKeyPress(Keys.X, controllerIndex, out player))
                {
                    if (FreezeTime <= 0 && FreezeAttackState == AttackState.NotAttacking)
                    {
                        beginFreeze = true;
                        FreezeTime = MaxFreezeTime;
                    }

                }
            }

            // The out parameter records which device reported the press, and that same index is
            // used to read the direction for the downward punch.
            if (inputState.IsNewButtonPress(Buttons.B, controllerIndex, out player) ||
                inputState.IsNewKeyPress(Keys.B, controllerIndex, out player))
            {
                if (AttackTime <= 0 && PunchAttackState == AttackState.NotAttacking)
                {
                    beginAttack = true;
                    AttackTime = MaxAttackTime;
                    IsDownwardPunch = false;
                    PlayerIndex ind = player;
                    // A downward punch needs the Down key, the D-pad down, or the left stick
                    // pushed down past -0.8 on Y, checked at the moment the punch button is
                    // pressed.
                    if (inputState.CurrentKeyboardStates[(int)ind].IsKeyDown(Keys.Down) || (inputState.CurrentGamePadStates[(int)ind].IsButtonDown(Buttons.LeftThumbstickDown) && inputState.CurrentGamePadStates[(int)ind].ThumbSticks.Left.Y < -0.8f) || inputState.CurrentGamePadStates[(int)ind].IsButtonDown(Buttons.DPadDown))
                    {
                        IsDownwardPunch = true;

                        Debug.WriteLine(string.Format("Downward punch:  x: {0}    y: {1}", inputState.CurrentGamePadStates[(int)ind].ThumbSticks.Left.X,
                            inputState.CurrentGamePadStates[(int)ind].ThumbSticks.Left.Y));
                    }
                }
            }

            // Stick input below 0.5 in magnitude is dropped, and a D-pad or key press overrides it
            // with full speed, so movement ends up 0, a stick value of 0.5 or more in magnitude,
            // or exactly -1 or 1.
            if (controllerIndex.HasValue)
            {
                GamePadState state = inputState.CurrentGamePadStates[(int)controllerIndex.Value];
                movement = state.ThumbSticks.Left.X * MoveStickScale;

                KeyboardState currentState = inputState.CurrentKeyboardStates[(int)controllerIndex.Value];

                if (Math.Abs(movement) < 0.5f)
                    movement = 0;
                if (state.IsButtonDown(Buttons.DPadLeft) ||
                    currentState.IsKeyDown(Keys.Left) ||
                    currentState.IsKeyDown(Keys.A))
                    movement = -1;
                else if (state.IsButtonDown(Buttons.DPadRight) ||
                    currentState.IsKeyDown(Keys.Right) ||
                    currentState.IsKeyDown(Keys.D))
                    movement = 1;

            }
            // Ablaze reverses the controls: holding right gives movement -1, so the player moves
            // and faces left.
            if (IsAblaze)
                movement *= -1;

            // With zero movement the previous facing is kept.
            if (movement > 0)
                Direction = ActorDirection.Right;
            else if (movement < 0)
                Direction = ActorDirection.Left;

            // Jumping needs ground found by this frame's ray casts and a new press of the jump
            // button, Space, Up or W.
            if (IsOnGround &&
                (inputState.IsNewButtonPress(JumpButton, controllerIndex, out player) ||
                 inputState.IsNewKeyPress(Keys.Space, controllerIndex, out player) ||
                 inputState.IsNewKeyPress(Keys.Up, controllerIndex, out player) ||
                 inputState.IsNewKeyPress(Keys.W, controllerIndex, out player)))
            {
                Vector2 impulse = new Vector2(0, JumpImpulse);
                Body.ApplyLinearImpulse(ref impulse);
                // Picks one of two jump sounds by whether the current wall-clock millisecond is
                // even or odd.
                if (DateTime.Now.Millisecond % 2 == 0)
                {
                    SpriteManager.PlaySound(SoundList.Sounds.PlayersJump);
                }
                else
                    SpriteManager.PlaySound(SoundList.Sounds.PlayersJumpAlt1);

            }

        }


        public event PlayerRevivedEventHandler PlayerRevived;
        /// <summary>
        /// Advances the player one frame: clears attacks while ablaze, handles falling out of the
        /// level, runs death and revival, then sets velocity, steps the three attack timers and
        /// counts down power-up and ablaze.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (IsAblaze)
            {
                IsDownwardPunch = false;
                PoleAttackState = AttackState.NotAttacking;
                beginPoling = false;
                PunchAttackState = AttackState.NotAttacking;
                beginAttack = false;
                FreezeAttackState = AttackState.NotAttacking;
                beginFreeze = false;
            }

            // Below -5, a Glaci game wraps the player back up to Y = 12; for other active player
            // types the player keeps falling and dies once below -50.
            if (Position.Y < -5)
            {
                if (GameplayScreen.CurrentGameProgress.ActivePlayerType == PlayerType.Glaci)
                {
                    Position = new Vector2(Position.X, 12);
                }
                else if (Position.Y < -50)
                {
                    OnPlayerKilled(null);
                }
            }


            base.Update(gameTime);

            // A dead player only accumulates DeadTime and slows down horizontally; revival
            // restores isPlayerAlive but does not move the body.
            if (!isPlayerAlive)
            {
                if (isBeingRevived)
                {
                    reviveTime += gameTime.ElapsedGameTime;
                    // With 16 ms frames, revival fires on the 21st frame of contact-driven
                    // revival, when about 336 ms exceeds 333 ms.
                    if (reviveTime > REVIVE_DELAY)
                    {
                        reviveTime = TimeSpan.Zero;
                        isPlayerAlive = true;
                        isBeingRevived = false;
                        if (PlayerRevived != null)
                        {
                            PlayerRevived(this);
                        }
                    }
                }

                DeadTime += gameTime.ElapsedGameTime;

                Body.LinearVelocity *= DeathFriction;
                return;
            }

            // The one-frame ablazeStarted flag adds 5 to the vertical speed on the first living
            // update after catching fire.
            float yVelocity = Body.LinearVelocity.Y;
            if (ablazeStarted)
            {
                ablazeStarted = false;
                yVelocity += 5f;
            }
            // Upward speed is capped at about 10.04; downward speed is not limited.
            yVelocity = Math.Min(yVelocity, 10.042850f);

            // Horizontal speed is replaced every frame by 4.6 times movement, so with movement 1
            // the player moves at exactly 4.6 with no acceleration or sliding.
            Body.LinearVelocity = new Vector2(MoveImpulse * movement, yVelocity);
            DoAttack(gameTime);
            DoFreeze(gameTime);
            DoPole(gameTime);

            // Both timers count down in seconds and are clamped at zero, which is what turns
            // IsPoweredUp and IsAblaze off.
            if (IsPoweredUp)
                powerUpTime = Math.Max(0, powerUpTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

            if (IsAblaze)
                ablazeTime = Math.Max(0, ablazeTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

            // The looping power-up or ablaze sound is stopped once neither state remains.
            if (!IsPoweredUp && !IsAblaze)
            {
                if (currentSoundEffect != null)
                {
                    currentSoundEffect.Stop();
                    currentSoundEffect = null;
                }
            }
            PreviousPosition = Position;
        }

        /// <summary>
        /// Pole attack state machine: the first frame after a press is AttackStarted, then
        /// AttackInProgress while more than a quarter of MaxPoleTime (0.125 s) is left, then
        /// AttackEnded until the timer reaches zero, then NotAttacking.
        /// </summary>
        void DoPole(GameTime gameTime)
        {
            if (beginPoling || PoleAttackState != AttackState.NotAttacking)
            {
                if (PoleTime > 0)
                {
                    if (beginPoling)
                    {
                        PoleAttackState = AttackState.AttackStarted;
                    }
                    else if (PoleTime > (MaxPoleTime / 4))
                        PoleAttackState = AttackState.AttackInProgress;
                    else
                        PoleAttackState = AttackState.AttackEnded;

                    // The timer can go below zero; the next frame sees PoleTime <= 0 and returns
                    // to NotAttacking.
                    PoleTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {

                    PoleAttackState = AttackState.NotAttacking;
                }
                beginPoling = false;
            }
            else
            {
                // Keeps the timer at zero while idle so a new press in HandleInput is always
                // accepted.
                PoleTime = 0;
            }
        }

        /// <summary>
        /// Punch state machine with the same timing as DoPole: at 60 frames per second and
        /// MaxAttackTime 0.5, one AttackStarted frame, about 22 AttackInProgress frames, about 7
        /// AttackEnded frames, then NotAttacking, where the downward-punch flag is also cleared.
        /// </summary>
        void DoAttack(GameTime gameTime)
        {
            if (beginAttack || PunchAttackState != AttackState.NotAttacking)
            {
                if (AttackTime > 0)
                {
                    if (beginAttack)
                    {
                        PunchAttackState = AttackState.AttackStarted;
                        // The punch sound plays once, on the starting frame, whether or not
                        // anything is hit.
                        SpriteManager.PlaySound(SoundList.Sounds.PlayerPunchesAEnemy);
                    }
                    else if (AttackTime > (MaxAttackTime / 4))
                        PunchAttackState = AttackState.AttackInProgress;
                    else
                        PunchAttackState = AttackState.AttackEnded;

                    AttackTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {

                    PunchAttackState = AttackState.NotAttacking;
                    IsDownwardPunch = false;
                }
                beginAttack = false;
            }
            else
            {
                PunchAttackState = AttackState.NotAttacking;
                AttackTime = 0;
            }
            
        }

        /// <summary>
        /// Freeze state machine with the same timing as DoPole, plus effects: Ferni's shot vibrates
        /// the controller for 100 ms and plays a gun sound, other player types play the freeze
        /// blast.
        /// </summary>
        void DoFreeze(GameTime gameTime)
        {
            if (beginFreeze || FreezeAttackState != AttackState.NotAttacking)
            {
                if (FreezeTime > 0)
                {
                    if (beginFreeze)
                    {
                        FreezeAttackState = AttackState.AttackStarted;
                        isAfterShootPlaying = false;
                        if (PlayerType == PlayerType.Ferni)
                        {
                            GamepadManager.SetVibe((PlayerIndex)controllerIndex, 1f, TimeSpan.FromMilliseconds(100d));
                            SpriteManager.PlaySound(SoundList.Sounds.FernieShootsGun);
                        }
                        else
                            SpriteManager.PlaySound(SoundList.Sounds.EskoAndGlaciFreezeBlastSound);
                    }
                    else if (FreezeTime > (MaxFreezeTime / 4))
                        FreezeAttackState = AttackState.AttackInProgress;
                    else
                    {
                        FreezeAttackState = AttackState.AttackEnded;
                        // isAfterShootPlaying is reset when a freeze starts, so Ferni's after-shot
                        // sound plays only once per shot, on the first AttackEnded frame.
                        if (!isAfterShootPlaying)
                        {
                            if (PlayerType == PlayerType.Ferni)
                            {
                                isAfterShootPlaying = true;
                                SpriteManager.PlaySound(SoundList.Sounds.AfterFernieShootsGun);
                            }
                        }

                    }

                    FreezeTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {

                    FreezeAttackState = AttackState.NotAttacking;
                }
                beginFreeze = false;
            }
            else
            {
                FreezeAttackState = AttackState.NotAttacking;
                FreezeTime = 0;
            }

        }

        /// <summary>
        /// Kills the player once; later calls while dead do nothing. A null killer means a fall out
        /// of the level and selects the fall sound.
        /// </summary>
        public void OnPlayerKilled(IModelable killedBy)
        {
            if (!isPlayerAlive)
                return;

            if (killedBy == null) 
                SpriteManager.PlaySound(SoundList.Sounds.PlayerFallsOffScreen);
            else
                SpriteManager.PlaySound(SoundList.Sounds.PlayerIsKilledWhenFinalPlayerIsKilled); //player kill
            
            
            isPlayerAlive = false;

            IsDownwardPunch = false;

            PoleAttackState= AttackState.NotAttacking;
            FreezeAttackState = AttackState.NotAttacking;
            PunchAttackState = AttackState.NotAttacking;

            // Zeroing both timers ends power-up and ablaze at once, and the ablaze vibration and
            // looping sound are stopped with them.
            powerUpTime = 0;
            ablazeTime = 0;

            ablazeStarted = false;
            GamepadManager.Stop(ablazeVibeCode);
            if (currentSoundEffect != null)
            {
                currentSoundEffect.Stop(true);
            }
        }

        public void OnReachedExit()
        {
        }

        /// <summary>
        /// Power-up and ablaze cancel each other: picking up power while ablaze only puts the fire
        /// out and gives no power-up; otherwise it starts a 6 s power-up with a looping sound kept
        /// in currentSoundEffect.
        /// </summary>
        public void PowerUp()
        {
            if (IsAblaze)
            {
                ablazeTime = 0;

          
                GamepadManager.Stop(ablazeVibeCode);

                if (currentSoundEffect != null)
                {
                    currentSoundEffect.Stop(true);
                }
            }
            else
            {
                powerUpTime = MaxPowerUpTime;
                currentSoundEffect = SpriteManager.PlaySound(SoundList.Sounds.PlayerIsPoweredUpOnBlueIceCrystal, true);
            }
        }

        /// <summary>
        /// Ends ablaze with its vibration and looping sound; does nothing when the player is not
        /// ablaze.
        /// </summary>
        public void Extinguish()
        {
            if (IsAblaze)
            {
                ablazeTime = 0;
                GamepadManager.Stop(ablazeVibeCode);
                if (currentSoundEffect != null)
                {
                    currentSoundEffect.Stop(true);
                }
            }
        }

        /// <summary>
        /// Sets the player ablaze for the same 6 s used for power-ups.
        /// </summary>
        public void Ablaze()
        {
            Ablaze(MaxPowerUpTime);
        }

        /// <summary>
        /// While powered up, catching fire only removes the power-up. Otherwise ablaze runs for
        /// blazeTime seconds with matching controller vibration and a looping fire sound, and
        /// ablazeStarted gives Update its one-time upward push.
        /// </summary>
        public void Ablaze(float blazeTime)
        {
            if (IsPoweredUp)
            {
                powerUpTime = 0;
                if (currentSoundEffect != null)
                {
                    currentSoundEffect.Stop(true);
                }
            }
            else
            {
                ablazeTime = blazeTime;
                ablazeStarted = true;
                GamepadManager.SetVibe((PlayerIndex)controllerIndex, 0.4f, TimeSpan.FromSeconds(blazeTime), 250, 500);
                currentSoundEffect = SpriteManager.PlaySound(SoundList.Sounds.PlayersAreOnFireFromRedCrystal, true);
            }
        }

        /// <summary>
        /// Builds a four-point outline 0.3 wide at the +Y edge and 0.15 wide at the -Y edge,
        /// spanning ModelHeight centred on the origin.
        /// </summary>
        static Player()
        {
            Vertices vertices = new Vertices();
            vertices.Add(new Vector2(0.15f, ModelHeight / 2f));
            vertices.Add(new Vector2(-0.15f, ModelHeight / 2f));
            vertices.Add(new Vector2(-0.075f, -ModelHeight / 2f));
            vertices.Add(new Vector2(0.075f, -ModelHeight / 2f));

            PlayerVertices = vertices;
        }
    }
}
