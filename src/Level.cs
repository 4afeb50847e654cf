/*
 * Parses a level file into a header map and a character grid, then turns each grid character into
 * a physics body and a sprite registered through one Add helper, which keeps models and sprites
 * paired. Each Update steps the physics world and every model, then acts on what the models only
 * signal through attack states and flags: it spawns projectiles, replaces dead enemies with ice
 * blocks, bits or fruit, pays gems and removes inactive bodies. The timer, the exit check and the
 * music follow. Draw renders the background layers and then the sprites sorted by depth, and
 * Dispose empties the world and the lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EnhancedPlatformer.View;
using FarseerPhysics.Dynamics;
using FreezeEverything.Actors;
using FreezeEverything.Actors.Enemies;
using FreezeEverything.Actors.Projectiles;
using FreezeEverything.Actors.Props;
using FreezeEverything.Game;
using FreezeEverything.Model;
using FreezeEverything.View;
using FreezeEverything.View.Level;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using ProjectMercury.Renderers;

namespace FreezeEverything
{
    /// <summary>
    /// One level read from a .level file: a Key=Value header, then a grid of 20 columns, row 0 at
    /// the top. It builds the physics world and every object, steps and draws them, and applies
    /// the rules the objects only flag: points, pickups, deaths, spawned attacks, the exit and the
    /// timer.
    /// </summary>
    class Level : IDisposable
    {
        /// <summary>
        /// The fade of the level being drawn; tiles multiply their colour by it.
        /// </summary>
        public static float CurrentAlpha = 1f;

        /// <summary>
        /// Chosen so a jump (capped at about 10 units per second) rises about three rows.
        /// </summary>
        static readonly Vector2 Gravity = new Vector2(0, -20f);
        /// <summary>
        /// Lowercase grid letters use this scale, and their feet position uses the scaled height so
        /// they still stand on the cell floor.
        /// </summary>
        const float SmallEnemyScale = 0.7f;
        /// <summary>
        /// The deathblow direction is normalized before this multiplies it, so only this sets how
        /// fast an ice block flies.
        /// </summary>
        const float KickSpeed = 12f;
        /// <summary>
        /// How long a killed enemy stays active after death, counted per corpse in UpdateEnemies.
        /// </summary>
        static readonly TimeSpan CorpseTime = TimeSpan.FromSeconds(1.5);
        /// <summary>
        /// One generator shared by all levels, used only by RandomSpread.
        /// </summary>
        static readonly Random random = new Random();

        World world;
        GameProgress gameProgress;
        ContentManager content;
        SpriteBatch spriteBatch;
        Renderer particleRenderer;
        Song song;
        /// <summary>
        /// The full limit from the header, kept so StartNewLife can refill the clock after a
        /// time-up.
        /// </summary>
        TimeSpan timeLimit;
        /// <summary>
        /// Needed to flip grid rows, which count down from the top, into world Y, which grows
        /// upward.
        /// </summary>
        int rowCount;
        /// <summary>
        /// Set once the boss dies; from then the clock drains 30 times as fast.
        /// </summary>
        bool isBossKilled;

        List<Layer> layers = new List<Layer>();
        /// <summary>
        /// Every object in play; Add puts a model here and its sprite in sprites together, and
        /// RemoveInactiveModels takes both out together.
        /// </summary>
        List<IModelable> models = new List<IModelable>();
        List<ModelSprite> sprites = new List<ModelSprite>();
        List<Player> players = new List<Player>();
        List<Enemy> enemies = new List<Enemy>();
        /// <summary>
        /// Killed enemies mapped to the time since death; they stay active until CorpseTime passes.
        /// </summary>
        Dictionary<Enemy, TimeSpan> corpses = new Dictionary<Enemy, TimeSpan>();
        /// <summary>
        /// Start positions; the '1' cell is moved to index 0, so player one starts there whichever
        /// start appears first in the grid.
        /// </summary>
        List<Vector2> playerStarts = new List<Vector2>();
        List<Vector2> spawnPoints = new List<Vector2>();
        Boss boss;
        FixedPointModel exit;

        public Level(GameProgress gameProgress, ContentManager content, SpriteBatch spriteBatch, string levelPath, PlayerIndex playerIndex)
        {
            this.gameProgress = gameProgress;
            this.content = content;
            this.spriteBatch = spriteBatch;
            world = new World(Gravity);
            particleRenderer = new SpriteBatchRenderer(spriteBatch);

            Dictionary<string, string> header = new Dictionary<string, string>();
            List<string> grid = new List<string>();
            // Lines with '=' after at least one character go to the header, a repeated key
            // overwriting the earlier value; other non-empty lines are grid rows and blank lines
            // are skipped.
            using (StreamReader reader = new StreamReader(TitleContainer.OpenStream(levelPath)))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                        header[line.Substring(0, equals)] = line.Substring(equals + 1);
                    else if (line.Length > 0)
                        grid.Add(line);
                }
            }

            // The Type value names a LevelType without its suffix, so Type=Boss parses as
            // BossLevel; Type, Time, Next and Background must be present, or the indexer throws
            // KeyNotFoundException.
            LevelType = (LevelType)Enum.Parse(typeof(LevelType), header["Type"] + "Level");
            timeLimit = TimeRemaining = TimeSpan.FromSeconds(int.Parse(header["Time"]));
            NextLevelCode = header["Next"];
            // NextC is optional and falls back to Next.
            header.TryGetValue("NextC", out string nextCodeC);
            NextCodeC = nextCodeC ?? NextLevelCode;
            song = LevelType == LevelType.BossLevel ? SpriteManager.BossMusic
                : LevelType == LevelType.BonusLevel ? SpriteManager.BonusMusic : SpriteManager.LevelMusic;

            // Loaded first so it is the first layer drawn.
            Layer background = new Layer(content, spriteBatch, header["Background"]);
            background.Load();
            layers.Add(background);

            rowCount = grid.Count;
            // Rows may differ in length and each is read only as far as it goes; characters
            // LoadCell does not list, such as spaces, leave the cell empty.
            for (int y = 0; y < rowCount; y++)
            {
                for (int x = 0; x < grid[y].Length; x++)
                {
                    LoadCell(grid[y][x], x, y, header);
                }
            }

            // The grid must hold a '1' or '2' cell, since the first start is read here.
            AddPlayer(gameProgress.ActivePlayerType, playerStarts[0], playerIndex);
            AddPlayerTwo();
            // Runs after AddPlayerTwo so a player two who has already joined is among the targets.
            if (boss != null)
                boss.SetTargetedPlayers(players);

            // Stopping first means PlayMusic starts this level's song instead of resuming whatever
            // was paused before.
            MediaPlayer.Stop();
            PlayMusic();
        }

        #region Properties

        public TimeSpan TimeRemaining { get; private set; }

        /// <summary>
        /// True while any player lives.
        /// </summary>
        public bool IsPlayerAlive
        {
            get { return players.Any(p => p.IsPlayerAlive); }
        }

        public bool ReachedExit { get; private set; }

        public LevelType LevelType { get; private set; }

        /// <summary>
        /// True in the More Freeze Everything campaign, Glaci's; a bonus level then goes on to
        /// NextLevelCode, and otherwise to NextCodeC.
        /// </summary>
        public bool IsMoreFreezeEverything
        {
            get { return gameProgress.ActivePlayerType == PlayerType.Glaci; }
        }

        public string NextLevelCode { get; private set; }

        public string NextCodeC { get; private set; }

        #endregion

        #region Loading

        void LoadCell(char cell, int x, int y, Dictionary<string, string> header)
        {
            switch (cell)
            {
                case '#':
                case ':':
                case '-':
                    // The three tile characters differ only in TileType: '#' and ':' are the two
                    // block types and '-' a platform.
                    Tile tile = new Tile(world, cell == '#' ? TileType.BlockA : cell == ':' ? TileType.BlockB : TileType.Platform, x, y, rowCount);
                    tile.LevelType = LevelType;
                    Add(tile, new TileSprite(content, spriteBatch, x, y));
                    break;
                case '1':
                case '2':
                    playerStarts.Add(FeetPosition(x, y, Player.ModelHeight));
                    if (cell == '1')
                        playerStarts.Reverse();
                    break;
                case 'X':
                    // The exit stands at the cell's world position, which Update compares with
                    // each player's position.
                    exit = new FixedPointModel(Tile.GetWorldPositionFromLevelPosition(x, y, rowCount));
                    Add(exit, new StaticModelSprite(content, spriteBatch, "Sprites/CooCoo"));
                    break;
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                    // Uppercase A to D map to EnemyType by offset from 'A', e.g. 'C' - 'A' = 2, so
                    // this depends on the enum's order.
                    AddEnemy((EnemyType)(cell - 'A'), 1f, FeetPosition(x, y, Enemy.ModelHeight));
                    break;
                case 'a':
                case 'b':
                case 'c':
                case 'd':
                    // Lowercase letters give the same types at SmallEnemyScale, e.g. 'b' is type 1
                    // at 0.7 size.
                    AddEnemy((EnemyType)(cell - 'a'), SmallEnemyScale, FeetPosition(x, y, Enemy.ModelHeight * SmallEnemyScale));
                    break;
                case 'G':
                case 'P':
                case 'F':
                case '$':
                    // 'G' falls through to GemType.Normal.
                    GemType gemType = cell == 'P' ? GemType.PowerUp : cell == 'F' ? GemType.Ablaze : cell == '$' ? GemType.GoldNugget : GemType.Normal;
                    Add(new Gem(world, Tile.GetWorldPositionFromLevelPosition(x, y, rowCount), gemType), new GemSprite(content, spriteBatch, null));
                    break;
                case 'K':
                    // The Boss header is two comma-separated parts: the first names a
                    // BossSprite.BossType and the second is parsed as an int for the Boss
                    // constructor.
                    string[] bossData = header["Boss"].Split(',');
                    BossSprite.BossType bossType = (BossSprite.BossType)Enum.Parse(typeof(BossSprite.BossType), bossData[0]);
                    boss = Add(new Boss(world, FeetPosition(x, y, Boss.ModelHeight), bossType, int.Parse(bossData[1])), new BossSprite(content, spriteBatch, bossType));
                    break;
                case 'S':
                    // Spawn points hold only positions; SpawnMinions creates enemies on them when
                    // a boss is present.
                    spawnPoints.Add(FeetPosition(x, y, Enemy.ModelHeight));
                    break;
            }
        }

        /// <summary>
        /// The centre of an object of the given height standing on the bottom of cell (x, y).
        /// </summary>
        Vector2 FeetPosition(int x, int y, float height)
        {
            // X centres the object in its column and Y flips the row: with 12 rows, cell (3, 11)
            // gives X 3.5 and Y 0 * Tile.ModelHeight + height / 2 + 0.01, the extra 0.01 lifting
            // the body just clear of the surface below.
            return new Vector2(x + 0.5f, (rowCount - 1 - y) * Tile.ModelHeight + height / 2 + 0.01f);
        }

        /// <summary>
        /// The sprite gets its model before it loads; the model comes back as T so callers keep a
        /// typed reference.
        /// </summary>
        T Add<T>(T model, ModelSprite sprite) where T : IModelable
        {
            sprite.Model = model;
            sprite.Load();
            models.Add(model);
            sprites.Add(sprite);
            return model;
        }

        void AddPlayer(PlayerType playerType, Vector2 start, PlayerIndex controller)
        {
            players.Add(Add(new Player(world, start, playerType, controller), new PlayerSprite(content, spriteBatch)));
        }

        /// <summary>
        /// Player two joins a Glaci game as Esko, at the level's second start, once GameplayScreen
        /// has seen a second controller press Start.
        /// </summary>
        void AddPlayerTwo()
        {
            // The players.Count == 1 test lets Update call this every frame while adding player
            // two at most once; with a single start, player two shares the first.
            if (players.Count == 1 && GameplayScreen.IsPlayerTwoActive && GameplayScreen.PlayerTwoControllerIndex.HasValue)
            {
                Vector2 start = playerStarts.Count > 1 ? playerStarts[1] : playerStarts[0];
                AddPlayer(PlayerType.Esko, start, GameplayScreen.PlayerTwoControllerIndex.Value);
            }
        }

        Enemy AddEnemy(EnemyType type, float scale, Vector2 position)
        {
            Enemy enemy = Add(new Enemy(world, position, type, scale), new EnemySprite(content, spriteBatch));
            enemy.SetLevelType(LevelType);
            // Points an enemy awards are routed back to AwardPoints through this callback.
            enemy.GivePoints = AwardPoints;
            enemies.Add(enemy);
            return enemy;
        }

        /// <summary>
        /// Boss levels send minions from their spawn points whenever the last has gone (they
        /// expire after 5 s) and on each laugh: freezing them gives the ice that hurts the boss.
        /// </summary>
        void SpawnMinions()
        {
            // Each spawn point gets one full-size MonsterA; with no spawn points nothing spawns.
            foreach (Vector2 spawnPoint in spawnPoints)
                AddEnemy(EnemyType.MonsterA, 1f, spawnPoint);
        }

        T Fling<T>(T model, ModelSprite sprite, Vector2 velocity) where T : PhysicsModel
        {
            // The velocity is set once Add has registered the model.
            Add(model, sprite).Body.LinearVelocity = velocity;
            return model;
        }

        #endregion

        #region Update

        public void HandleInput(InputState input)
        {
            // ToArray takes a snapshot, so the loop survives changes to models while it runs.
            foreach (IModelable model in models.ToArray())
                model.HandleInput(input);
        }

        public void Update(GameTime gameTime)
        {
            // Checked every frame so a second player can join mid-level.
            AddPlayerTwo();

            // The world steps by the frame's elapsed seconds before the models update, so they see
            // this step's positions.
            world.Step((float)gameTime.ElapsedGameTime.TotalSeconds);

            foreach (IModelable model in models.ToArray())
                model.Update(gameTime);

            // Runs after the model updates, once players have set this frame's attack states.
            foreach (Player player in players.ToArray())
                SpawnPlayerAttacks(player);
            if (boss != null)
                UpdateBoss();
            UpdateEnemies(gameTime);
            // Runs after enemy deaths are handled, so enemies and corpses deactivated above are
            // removed in this same update.
            RemoveInactiveModels();

            // After the boss dies the clock runs 30 times faster, e.g. a 16 ms frame takes 0.48 s;
            // otherwise it stops once the exit is reached, and it is clamped at zero.
            if (isBossKilled)
                TimeRemaining -= TimeSpan.FromTicks(gameTime.ElapsedGameTime.Ticks * 30);
            else if (!ReachedExit)
                TimeRemaining -= gameTime.ElapsedGameTime;
            if (TimeRemaining < TimeSpan.Zero)
                TimeRemaining = TimeSpan.Zero;

            // The first living player within 0.6 units across and 0.9 units up or down from the
            // exit clears the level; ReachedExit keeps this from firing twice.
            if (exit != null && !ReachedExit)
            {
                Player atExit = players.FirstOrDefault(p => p.IsPlayerAlive &&
                    Math.Abs(p.Position.X - exit.Position.X) < 0.6f && Math.Abs(p.Position.Y - exit.Position.Y) < 0.9f);
                if (atExit != null)
                {
                    atExit.OnReachedExit();
                    SpriteManager.PlaySound(SoundList.Sounds.PlayersMakeItToExitAndWhenLevelIsClearedInMFE);
                    OnLevelCleared();
                }
            }

            // Called every frame so music that was stopped or paused restarts while the level
            // runs.
            PlayMusic();
        }

        void OnLevelCleared()
        {
            ReachedExit = true;
            // Both fields get NextLevelCode.
            gameProgress.CurrentLevel = NextLevelCode;
            gameProgress.OnContinueLevel = NextLevelCode;
        }

        void SpawnPlayerAttacks(Player player)
        {
            // Either -1 or 1, mirroring spawn offsets and velocities to the facing.
            float side = player.Direction == ActorDirection.Left ? -1 : 1;
            if (player.PunchAttackState == AttackState.AttackStarted)
            {
                Vector2 offset = player.IsDownwardPunch ? new Vector2(0, -0.6f) : new Vector2(side * 0.4f, 0);
                // Punches join models without a sprite, so they act in the world but are never
                // drawn.
                models.Add(new Punch(world, player.Position + offset, player.Direction, player.PlayerType, player.ControllerIndex, player.IsDownwardPunch));
            }
            if (player.FreezeAttackState == AttackState.AttackStarted)
            {
                Add(new FreezeBlast(world, player.Position + new Vector2(side * 0.3f, 0.1f), player.Direction, player.PlayerType), new FreezeBlastSprite(content, spriteBatch));
                if (player.PlayerType == PlayerType.Ferni)
                    Fling(new ShotgunShell(world, player.Position + new Vector2(0, 0.2f)), new ShotgunShellSprite(content, spriteBatch), new Vector2(-side * 2, 4));
            }
            if (player.PoleAttackState == AttackState.AttackStarted)
            {
                SpriteManager.PlaySound(player.PlayerType == PlayerType.Ferni
                    ? SoundList.Sounds.FernieThrowsHisKnifeAndWhenHePicksItUp : SoundList.Sounds.EskoOrGlaciThrowsAFishOrCupcake);
                Fling(new FishProjectile(world, player.Position + new Vector2(side * 0.4f, 0.3f), player.PlayerType), new FishSprite(content, spriteBatch), new Vector2(side * 7, 6));
            }
        }

        void UpdateBoss()
        {
            float side = boss.Direction == ActorDirection.Left ? -1 : 1;
            // Each boss attack is handled once: its state is set to AttackEnded right after
            // spawning, so it cannot spawn again next frame.
            if (boss.ThrowFireAttackState == AttackState.AttackStarted)
            {
                if (boss.IsBigFireAttack)
                    Fling(new BigFireBall(world, boss.Position), new BigFireBallSprite(content, spriteBatch, particleRenderer, boss.BossType), new Vector2(side * BigFireBall.XVelocity, 0));
                else
                    for (int i = 1; i <= 3; i++)
                        Fling(new MiniFireBall(world, boss.Position, boss.Direction), new MiniFireBallSprite(content, spriteBatch, particleRenderer, boss.BossType), new Vector2(side * MiniFireBall.XVelocity * i, 2 + 2 * i));
                boss.ThrowFireAttackState = AttackState.AttackEnded;
            }
            if (boss.PitchforkAttackState == AttackState.AttackStarted)
            {
                Fling(new Pitchfork(world, boss.Position), new PitchforkSprite(content, spriteBatch, boss.BossType), new Vector2(side * Pitchfork.XVelocity, 0));
                boss.PitchforkAttackState = AttackState.AttackEnded;
            }
            if (boss.LaughAttackState == AttackState.AttackStarted)
            {
                SpawnMinions();
                boss.LaughAttackState = AttackState.AttackEnded;
            }
            else if (boss.IsAlive && enemies.Count == 0)
                SpawnMinions();
            // Clearing the flag makes the kill pay 10 times Enemy.PointsValue and clear the level
            // only once.
            if (boss.IsJustKilled)
            {
                boss.IsJustKilled = false;
                AwardPoints(boss.Position, Enemy.PointsValue * 10);
                isBossKilled = true;
                OnLevelCleared();
            }
        }

        /// <summary>
        /// An enemy only flags its death: a frozen one becomes an ice block, an obliterated one
        /// flies apart, and any other leaves fruit and its corpse for the die animation.
        /// </summary>
        void UpdateEnemies(GameTime gameTime)
        {
            // A snapshot of the dead, so enemies can be edited in the loop; each is removed first
            // and so handled only once.
            foreach (Enemy enemy in enemies.Where(e => !e.EnemyIsAlive).ToArray())
            {
                enemies.Remove(enemy);
                Vector2 blow = enemy.DeathblowVector;
                if (enemy.IsFrozen)
                {
                    // With no recorded deathblow the block goes away from the nearest player and
                    // slightly up, e.g. (1, 0.5) normalized times KickSpeed is about (10.7, 5.4).
                    if (blow == Vector2.Zero)
                        blow = new Vector2(NearestPlayerSide(enemy.Position), 0.5f);
                    enemy.IsActiveInGame = false;
                    Fling(new IceBlock(world, enemy.Position + new Vector2(0, 0.1f)), new IceBlockSprite(content, spriteBatch), Vector2.Normalize(blow) * KickSpeed);
                }
                else if (enemy.DeathType == DeathType.ObliteratedDeath)
                {
                    enemy.IsActiveInGame = false;
                    // Seven bits, numbered 1 to 7 for the BaddieBits constructor, fly at four
                    // times the deathblow plus a random spread.
                    for (int bit = 1; bit <= 7; bit++)
                        Fling(new BaddieBits(world, enemy.Position, bit), new BaddieBitsSprite(content, spriteBatch), blow * 4 + RandomSpread());
                }
                else if (LevelType != LevelType.BossLevel)
                {
                    corpses[enemy] = TimeSpan.Zero;
                    FruitLoot fruit = Fling(new FruitLoot(world, enemy.Position, gameProgress.ActivePlayerType), new FruitLootSprite(content, spriteBatch), new Vector2(0, 4));
                    // Fruit pays through this callback, which plays the food sound before
                    // AwardPoints.
                    fruit.GivePoints = (position, points) =>
                    {
                        SpriteManager.PlaySound(SoundList.Sounds.PlayersGrabFood);
                        AwardPoints(position, points);
                    };
                }
            }

            foreach (Enemy corpse in corpses.Keys.ToArray())
            {
                // Each corpse ages by the frame time; past CorpseTime it is deactivated and
                // RemoveInactiveModels, run next, takes it out.
                corpses[corpse] += gameTime.ElapsedGameTime;
                if (corpses[corpse] > CorpseTime)
                {
                    corpse.IsActiveInGame = false;
                    corpses.Remove(corpse);
                }
            }
        }

        float NearestPlayerSide(Vector2 position)
        {
            // Needs at least one player, as First throws on an empty sequence; OrderBy is stable,
            // so a tie goes to the earlier player.
            Player nearest = players.OrderBy(p => Vector2.DistanceSquared(p.Position, position)).First();
            // 1 when the position is at or right of that player, sending the block away from them.
            return position.X >= nearest.Position.X ? 1 : -1;
        }

        static Vector2 RandomSpread()
        {
            // X is uniform in [-2, 2) and Y in [1, 4), so scattered pieces always start upward.
            return new Vector2((float)random.NextDouble() * 4 - 2, (float)random.NextDouble() * 3 + 1);
        }

        /// <summary>
        /// Removes what its own rules ended, with its body and sprite; gems are paid and cracked
        /// ice blocks break into cubes as they go.
        /// </summary>
        void RemoveInactiveModels()
        {
            // A gem is paid when it is removed: GemsCollected rises, the sound plays and its
            // PointValue is awarded; only cracked ice blocks shatter into five cubes, others go
            // whole.
            foreach (IModelable model in models.Where(m => !m.IsActiveInGame).ToArray())
            {
                if (model is Gem gem)
                {
                    gameProgress.GemsCollected++;
                    SpriteManager.PlaySound(SoundList.Sounds.PlayersCollectAGemOrFernieFindsGold);
                    AwardPoints(gem.Position, gem.PointValue);
                }
                else if (model is IceBlock iceBlock && iceBlock.IsCracked)
                {
                    SpriteManager.PlaySound(SoundList.Sounds.PlayerCracksAIceBlock_IceBlockBreaks);
                    for (int cube = 1; cube <= 5; cube++)
                        Fling(new IceCube(world, iceBlock.Position, cube, 1f), new IceCubeSprite(content, spriteBatch), RandomSpread() * 1.5f);
                }

                // Only physics models have a body to take out of the world; then the model and
                // every sprite showing it are dropped.
                if (model is PhysicsModel physicsModel)
                    world.RemoveBody(physicsModel.Body);
                models.Remove(model);
                sprites.RemoveAll(s => s.Model == model);
            }
        }

        /// <summary>
        /// Adds points to the score and shows them rising from where they were earned.
        /// </summary>
        void AwardPoints(Vector2 position, int points)
        {
            // Lives are read before and after the score rises, since raising the score can raise
            // PlayerLives; any rise plays the extra-life sound.
            int lives = gameProgress.PlayerLives;
            gameProgress.PlayerScore += points;
            if (gameProgress.PlayerLives > lives)
                SpriteManager.PlaySound(SoundList.Sounds.PlayerEarnsExtraLife_MenuSelectionNoise);
            // The floating number is itself a model added through Add, so it is updated and drawn
            // like any other.
            Add(new FixedPointModel(position), new FloatyPoints(content, spriteBatch, points));
        }

        #endregion

        #region Lives and music

        /// <summary>
        /// Takes a life and puts every player back on the start; after a time-up the clock starts
        /// again.
        /// </summary>
        public void StartNewLife()
        {
            gameProgress.PlayerLives--;
            foreach (Player player in players)
                player.Reset(player.StartPosition);
            // The clock is refilled only if it ran out; a death with time left keeps the time
            // remaining.
            if (TimeRemaining == TimeSpan.Zero)
                TimeRemaining = timeLimit;
            PlayMusic();
        }

        void PlayMusic()
        {
            // Once the exit is reached the music is never started or resumed.
            if (ReachedExit)
                return;
            // A paused song resumes where it stopped; a stopped one starts this level's song on
            // repeat.
            if (MediaPlayer.State == MediaState.Paused)
                MediaPlayer.Resume();
            else if (MediaPlayer.State == MediaState.Stopped)
            {
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Play(song);
            }
        }

        public void StopMusic()
        {
            if (MediaPlayer.State != MediaState.Stopped)
                MediaPlayer.Stop();
        }

        public void PauseMusic()
        {
            if (MediaPlayer.State == MediaState.Playing)
                MediaPlayer.Pause();
        }

        #endregion

        #region Draw and unload

        /// <summary>
        /// Draws the background, then the sprites from the back (largest depth) to the front.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, float alpha)
        {
            // Clamped to 0..1 and kept static so tiles can read it while this draw runs.
            CurrentAlpha = MathHelper.Clamp(alpha, 0, 1);
            // Deferred mode draws in call order, so the descending depth sort below sets the
            // layering.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            foreach (Layer layer in layers)
                layer.Draw(gameTime, CurrentAlpha);
            // Sorted every frame so changed depths take effect; ToArray lets the loop finish if
            // sprites changes.
            foreach (ModelSprite sprite in sprites.OrderByDescending(s => s.Depth).ToArray())
                sprite.Draw(gameTime);
            spriteBatch.End();
        }

        public void Unload()
        {
            // Layers and sprites unload through one IRenderable loop; the lists are then emptied
            // so a second call unloads nothing.
            foreach (IRenderable renderable in layers.Concat<IRenderable>(sprites))
                renderable.Unload();
            layers.Clear();
            sprites.Clear();
        }

        /// <summary>
        /// Stops the music and rumble and takes every body out of the world; safe to call again.
        /// </summary>
        public void Dispose()
        {
            // world is set to null at the end, so a null world marks the level as already
            // disposed.
            if (world == null)
                return;
            StopMusic();
            GamepadManager.StopAll();
            // Bodies are removed before models is cleared, and the world itself is then dropped.
            foreach (PhysicsModel model in models.OfType<PhysicsModel>())
                world.RemoveBody(model.Body);
            models.Clear();
            players.Clear();
            enemies.Clear();
            corpses.Clear();
            world = null;
        }

        #endregion
    }
}
