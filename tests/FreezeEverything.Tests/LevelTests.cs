/*
 * Drives whole levels of the running game through TestGame. Each test starts a level by its code
 * with Play, steps frames while pressing keys, and reads the level's private state by reflection
 * (models, exit, sprites, time) to check score, lives, level code and screen. Every test shares
 * the one game of the "game" collection, so each starts again from the menu through Play or
 * ShowMenu. The helpers stage fights: PunchFirstEnemy punches a walking enemy, StunAndFreeze
 * brings a boss to its frozen state, and FrozenMinion supplies an ice-cased enemy to throw at it.
 */
using System;
using System.Linq;
using System.Reflection;
using FreezeEverything.Actors;
using FreezeEverything.Actors.Enemies;
using FreezeEverything.Actors.Projectiles;
using FreezeEverything.Actors.Props;
using FreezeEverything.Game;
using FreezeEverything.Model;
using FreezeEverything.View;
using FreezeEverything.View.Level;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FreezeEverything.Tests
{
    [Collection("game")]
    public class LevelTests
    {
        readonly TestGame game;

        public LevelTests(GameFixture fixture)
        {
            game = fixture.Game;
        }

        /// <summary>
        /// Writes TimeRemaining through reflection, so a test can put a level a fraction of a
        /// second from time-up instead of running its whole clock.
        /// </summary>
        static void SetTime(Level level, double seconds)
        {
            typeof(Level).GetProperty("TimeRemaining").SetValue(level, TimeSpan.FromSeconds(seconds));
        }

        [Fact]
        public void StartLoadsLevelOneAsEskoAndTheClockRuns()
        {
            // Enter on a fresh menu picks its first entry, START. With no password chosen, this
            // starts level "1" as Esko.
            game.ShowMenu();
            game.Press(Keys.Enter);
            game.Run(2);
            GameplayScreen gameplay = game.Top<GameplayScreen>();
            Level level = game.LevelOf(gameplay);
            Assert.Equal("1", gameplay.GameProgress.CurrentLevel);
            Assert.Equal(PlayerType.Esko, game.PlayerOne(gameplay).PlayerType);
            // After two seconds of frames the clock has started counting down from 150 but has not
            // yet lost ten seconds, hence the range 140 to 149.9.
            Assert.InRange(level.TimeRemaining.TotalSeconds, 140, 149.9);
        }

        [Fact]
        public void PlayerWalksAndJumpsAboutThreeRows()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "1");
            Player player = game.PlayerOne(gameplay);
            Vector2 start = player.Position;
            game.Hold(0.5, Keys.Right);
            // Holding Right for half a second must move the player 1.5 to 2.5 units, which is
            // about 3 to 5 units per second.
            Assert.InRange(player.Position.X - start.X, 1.5f, 2.5f);

            // top starts at the floor height and keeps the highest Y seen. Y grows upward here,
            // since the world's gravity points toward negative Y.
            float floor = player.Position.Y, top = floor;
            game.Press(Keys.Space);
            for (int frame = 0; frame < 60; frame++)
            {
                game.Run(1 / 60.0);
                top = Math.Max(top, player.Position.Y);
            }
            // The apex must lie 2.2 to 2.8 units above the start.
            Assert.InRange(top - floor, 2.2f, 2.8f);
            // One second after the jump, the player must stand three tile heights above where it
            // began, compared to one decimal place.
            Assert.Equal(floor + 3 * Tile.ModelHeight, player.Position.Y, 1);
        }

        [Fact]
        public void GemPaysItsPointsWithAFloatingNumber()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "1");
            Gem gem = game.Models(gameplay).OfType<Gem>().First();
            // Putting the player on the gem's spot lets the pickup happen within 0.1 s. The gem
            // pays 100 and counts as one collected gem.
            game.PlayerOne(gameplay).Position = gem.Position;
            game.Run(0.1);
            Assert.Equal(100, gameplay.GameProgress.PlayerScore);
            Assert.Equal(1, gameplay.GameProgress.GemsCollected);
            Assert.DoesNotContain(gem, game.Models(gameplay));
            // The floating number is a FixedPointModel left where the gem was, told apart here by
            // its zero width.
            Assert.Single(game.Models(gameplay).OfType<FixedPointModel>(), m => m.Size.Width == 0 && m.Position == gem.Position);
        }

        [Fact]
        public void ExitFadesOutAndLoadsTheNextLevel()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "1");
            Level level = game.LevelOf(gameplay);
            // exit is private to Level, so it is read by reflection.
            FixedPointModel exit = GameFixture.Field<FixedPointModel>(level, "exit");
            game.PlayerOne(gameplay).Position = exit.Position;
            game.Run(0.1);
            // Reaching the exit marks the level and moves the progress to code "2" at once.
            Assert.True(level.ReachedExit);
            Assert.Equal("2", gameplay.GameProgress.CurrentLevel);
            // The new Level object replaces the old one only after the fade, which the 2.1 s here
            // covers.
            game.Run(2.1);
            Assert.NotSame(level, game.LevelOf(gameplay));
            Assert.False(game.LevelOf(gameplay).ReachedExit);
        }

        [Fact]
        public void EnemyKillsThePlayerAndSpaceStartsANewLifeWithOneLifeLess()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "1");
            Level level = game.LevelOf(gameplay);
            // Waits 2.1 s before putting the player on an enemy, the same delay PunchFirstEnemy
            // uses before touching one.
            game.Run(2.1);
            Player player = game.PlayerOne(gameplay);
            player.Position = game.Models(gameplay).OfType<Enemy>().First().Position;
            game.Run(0.1);
            Assert.False(level.IsPlayerAlive);

            // Space on the death screen restarts within that one pressed frame. The player has one
            // life fewer, leaving 2, and is back at its start X.
            game.Press(Keys.Space);
            Assert.True(level.IsPlayerAlive);
            Assert.Equal(2, gameplay.GameProgress.PlayerLives);
            Assert.Equal(player.StartPosition.X, player.Position.X);
        }

        [Fact]
        public void FallingOffWithTheLastLifeEndsInGameOverThenContinue()
        {
            // On level "4" with one life left, the player is moved to y = -60, far below the
            // tiles, so the fall kills it.
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "4");
            gameplay.GameProgress.PlayerLives = 1;
            game.PlayerOne(gameplay).Position = new Vector2(5, -60);
            game.Run(0.1);
            Assert.False(game.LevelOf(gameplay).IsPlayerAlive);
            // The first Space after the last death leads to the continue prompt, shown by the
            // private isGameOverContinueScreen flag.
            game.Press(Keys.Space);
            game.Run(0.1);
            Assert.True(GameFixture.Field<bool>(gameplay, "isGameOverContinueScreen"));

            // The second Space continues with 3 lives from level "1", with the player alive again.
            game.Press(Keys.Space);
            Assert.Equal(3, gameplay.GameProgress.PlayerLives);
            Assert.Equal("1", gameplay.GameProgress.CurrentLevel);
            Assert.True(game.LevelOf(gameplay).IsPlayerAlive);
        }

        [Fact]
        public void TimeUpStartsANewLifeWithTheTimeReset()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "1");
            Level level = game.LevelOf(gameplay);
            // With 0.05 s left, the clock runs out inside the 0.2 s of frames and stops at zero
            // instead of going negative.
            SetTime(level, 0.05);
            game.Run(0.2);
            Assert.Equal(TimeSpan.Zero, level.TimeRemaining);
            // Space after time-up spends a life, as with any death, and resets the clock to 150 s
            // to the nearest second.
            game.Press(Keys.Space);
            Assert.Equal(150, level.TimeRemaining.TotalSeconds, 0);
            Assert.Equal(2, gameplay.GameProgress.PlayerLives);
        }

        [Fact]
        public void PauseResumesOnSpaceAndQuitsToTheMenuOnBThenEnter()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "1");
            Level level = game.LevelOf(gameplay);
            // Escape pauses the game, so the clock must stay unchanged for the half second that
            // follows. Space resumes it and the time drops again.
            game.Press(Keys.Escape);
            TimeSpan time = level.TimeRemaining;
            game.Run(0.5);
            Assert.Equal(time, level.TimeRemaining);
            game.Press(Keys.Space);
            game.Run(0.5);
            Assert.True(level.TimeRemaining < time);

            // From the pause, B followed by Enter leads back to the main menu. The 1.5 s lets the
            // menu finish coming on before TopScreen is read.
            game.Press(Keys.Escape);
            game.Press(Keys.B);
            game.Press(Keys.Enter);
            game.Run(1.5);
            Assert.IsType<MainMenuScreen>(game.TopScreen);
        }

        [Fact]
        public void FreezingThenKickingAnEnemyCracksAnIceBlockForPoints()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "1");
            Player player = game.PlayerOne(gameplay);
            Enemy enemy = game.Models(gameplay).OfType<Enemy>().First();
            game.Run(2.1);
            // Places the enemy 1.2 units right of the player and 0.1 up, where the freeze blast
            // fired by X reaches it.
            enemy.Position = player.Position + new Vector2(1.2f, 0.1f);
            game.Press(Keys.X);
            game.Run(0.1);
            Assert.True(enemy.IsFrozen);

            // Walking right for a second into the frozen enemy kicks it. The enemy leaves the
            // model list and pays Enemy.PointsValue once.
            game.Hold(1, Keys.Right);
            Assert.DoesNotContain(enemy, game.Models(gameplay));
            Assert.Equal(Enemy.PointsValue, gameplay.GameProgress.PlayerScore);
            // Two seconds later the sliding IceBlock must be gone, broken into exactly five
            // IceCubes.
            game.Run(2);
            Assert.Empty(game.Models(gameplay).OfType<IceBlock>());
            Assert.Equal(5, game.Models(gameplay).OfType<IceCube>().Count());
        }

        /// <summary>
        /// Once the enemies start walking, stands the player beside the first one on its own
        /// platform and punches it.
        /// </summary>
        Enemy PunchFirstEnemy(GameplayScreen gameplay, Player player)
        {
            // Takes the first enemy and waits 2.1 s before moving the player 1.2 units to its left
            // and pressing B, the punch. On return the punch has only been thrown, not resolved.
            Enemy enemy = game.Models(gameplay).OfType<Enemy>().First();
            game.Run(2.1);
            player.Position = enemy.Position - new Vector2(1.2f, 0);
            game.Press(Keys.B);
            return enemy;
        }

        [Fact]
        public void PunchGoesOutAndAKilledEnemyLeavesFruitThatPaysAHundred()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "1");
            Player player = game.PlayerOne(gameplay);
            Enemy enemy = PunchFirstEnemy(gameplay, player);
            // Exactly one Punch model exists in the frame after B.
            Assert.Single(game.Models(gameplay).OfType<Punch>());
            game.Run(0.3);

            // The last enemy in the list is killed directly through OnEnemyKilled with the player
            // credited, so the fruit comes from that kill.
            enemy = game.Models(gameplay).OfType<Enemy>().Last();
            enemy.OnEnemyKilled(player);
            game.Run(0.1);
            FruitLoot fruit = game.Models(gameplay).OfType<FruitLoot>().Single();
            int score = gameplay.GameProgress.PlayerScore;
            // The fruit is reached a second after it appears. Collecting it adds
            // FruitLoot.PointValue to the score read just before.
            game.Run(1);
            player.Position = fruit.Position;
            game.Run(0.2);
            Assert.Equal(score + FruitLoot.PointValue, gameplay.GameProgress.PlayerScore);
            // A further second lets the dead enemy be removed from the models.
            game.Run(1);
            Assert.DoesNotContain(enemy, game.Models(gameplay));
        }

        [Fact]
        public void FerniPunchSlidesTheEnemyAndPaysOnceWhenItDies()
        {
            // On level "155" Ferni's punch does not kill at once: the enemy is still alive right
            // after B, and RunUntil gives it up to 2 s to die.
            GameplayScreen gameplay = game.Play(PlayerType.Ferni, "155");
            Player player = game.PlayerOne(gameplay);
            Enemy enemy = PunchFirstEnemy(gameplay, player);
            Assert.True(enemy.EnemyIsAlive);
            game.RunUntil(() => !enemy.EnemyIsAlive, 2);
            game.Run(0.1);
            // The death is a MidRangeDeath, and the score equals one PointsValue, so the slide and
            // the death together pay only once.
            Assert.Equal(DeathType.MidRangeDeath, enemy.DeathType);
            Assert.Equal(Enemy.PointsValue, gameplay.GameProgress.PlayerScore);
        }

        [Fact]
        public void StunnedEnemyFreezesOnlyWhenBlastedAndAStunFreezePunchPaysTenfold()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "1");
            Player player = game.PlayerOne(gameplay);
            Enemy enemy = PunchFirstEnemy(gameplay, player);
            // Two tenths of a second after the punch, the enemy is stunned.
            game.Run(0.2);
            Assert.True(enemy.IsStunned);
            Vector2 spot = enemy.Position;
            // Lifting the stunned enemy one unit and running a frame shows that being stunned does
            // not freeze it on its own.
            enemy.Position = spot + new Vector2(0, 1);
            game.Run(1 / 60.0);
            Assert.False(enemy.IsFrozen);

            // Back on its spot, the enemy is frozen by X's blast. B then punches the stunned,
            // frozen enemy, which dies and pays ten times PointsValue as the whole score.
            enemy.Position = spot;
            game.Run(0.3);
            game.Press(Keys.X);
            game.Run(0.2);
            Assert.True(enemy.IsFrozen);
            game.Run(0.3);
            game.Press(Keys.B);
            game.Run(0.2);
            Assert.False(enemy.EnemyIsAlive);
            Assert.Equal(Enemy.PointsValue * 10, gameplay.GameProgress.PlayerScore);
        }

        [Fact]
        public void FlamingMonsterWearsItsOwnArtUntilTheFlameIsPutOut()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "111");
            // Level "111" holds exactly one MonsterC. Its sprite is found among the level's
            // private sprites by comparing models.
            Enemy enemy = game.Models(gameplay).OfType<Enemy>().Single(e => e.EnemyType == EnemyType.MonsterC);
            ModelSprite sprite = GameFixture.Field<System.Collections.Generic.List<ModelSprite>>(game.LevelOf(gameplay), "sprites").Single(s => s.Model == enemy);
            // While the enemy is flaming, its run animation's texture comes from the MonsterC
            // folder.
            Assert.StartsWith("Sprites/MonsterC/", GameFixture.Field<Animation>(sprite, "runAnimation").Texture.Name);

            // Freeze puts the flame out within 0.1 s, and the same sprite switches to the MonsterA
            // art.
            enemy.Freeze(PlayerType.Esko, Enemy.FreezeDuration);
            game.Run(0.1);
            Assert.False(enemy.IsEnflamed);
            Assert.StartsWith("Sprites/MonsterA/", GameFixture.Field<Animation>(sprite, "runAnimation").Texture.Name);
        }

        [Fact]
        public void FishIsThrownInAnArcAndFerniShootsWithAShell()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "1");
            // Y throws a fish whose starting velocity is positive in both X and Y, right and
            // upward, the start of an arc.
            game.Press(Keys.Y);
            FishProjectile fish = game.Models(gameplay).OfType<FishProjectile>().Single();
            Assert.True(fish.Body.LinearVelocity.X > 0 && fish.Body.LinearVelocity.Y > 0);

            // A second Play starts over as Ferni on level "155". There X fires a FreezeBlast owned
            // by Ferni together with one ShotgunShell.
            gameplay = game.Play(PlayerType.Ferni, "155");
            game.Press(Keys.X);
            Assert.Equal(PlayerType.Ferni, game.Models(gameplay).OfType<FreezeBlast>().Single().OwnerType);
            Assert.Single(game.Models(gameplay).OfType<ShotgunShell>());
        }

        [Fact]
        public void BossThrowsFireAndPitchforksAndItsDeathWinsTheCampaign()
        {
            // K8 is a boss level.
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "K8");
            Level level = game.LevelOf(gameplay);
            Boss boss = game.Models(gameplay).OfType<Boss>().Single();
            Assert.Equal(LevelType.BossLevel, level.LevelType);

            // Setting both attack states to AttackStarted makes the boss act in the next frame. A
            // big or mini fireball appears, exactly one pitchfork is thrown, and the pitchfork
            // attack is marked ended.
            boss.ThrowFireAttackState = AttackState.AttackStarted;
            boss.PitchforkAttackState = AttackState.AttackStarted;
            game.Run(1 / 60.0);
            Assert.Contains(game.Models(gameplay), m => m is BigFireBall || m is MiniFireBall);
            Pitchfork pitchfork = game.Models(gameplay).OfType<Pitchfork>().Single();
            Assert.Equal(AttackState.AttackEnded, boss.PitchforkAttackState);

            game.Run(2.1);
            // After 2.1 s the pitchfork is moved onto the player, and that contact kills it. Space
            // then brings the player back.
            pitchfork.Position = game.PlayerOne(gameplay).Position;
            game.Run(0.1);
            Assert.False(level.IsPlayerAlive);
            game.Press(Keys.Space);

            // Kill with no player credited ends the boss. Ten seconds later the level counts as
            // won, with the clock at zero and progress pointing to "W1".
            boss.Kill(null);
            game.Run(10);
            Assert.True(level.ReachedExit);
            Assert.Equal(TimeSpan.Zero, level.TimeRemaining);
            Assert.Equal("W1", gameplay.GameProgress.CurrentLevel);
            // Space then shows FinishedScreen, and Enter moves on to the scrolling screen.
            game.Press(Keys.Space);
            Assert.IsType<FinishedScreen>(game.TopScreen);
            game.Press(Keys.Enter);
            game.Run(1);
            Assert.IsType<ScrollingScreen>(game.TopScreen);
        }

        /// <summary>
        /// Drops a thrown fish on the boss's head, then stands beside it and blasts it three times.
        /// </summary>
        void StunAndFreeze(GameplayScreen gameplay, Boss boss, Player player)
        {
            // Throws up to five fish and stops as soon as the boss is stunned. Before each throw
            // it waits up to 10 s for the boss to be thawed and neither disappearing nor
            // reappearing. Each fish is dropped from 1.2 units above the boss at 3 units per
            // second downward.
            for (int fish = 0; fish < 5 && boss.ActivityState != BossActivityState.Stunned; fish++)
            {
                game.RunUntil(() => boss.FreezeState == FrozenState.Thawed && boss.ActivityState != BossActivityState.Disappear
                    && boss.ActivityState != BossActivityState.Reappear, 10);
                game.Press(Keys.Y);
                FishProjectile thrown = game.Models(gameplay).OfType<FishProjectile>().Last();
                thrown.Position = boss.Position + new Vector2(0, 1.2f);
                thrown.Body.LinearVelocity = new Vector2(0, -3);
                game.RunUntil(() => boss.ActivityState == BossActivityState.Stunned, 0.5);
            }
            for (int hit = 0; hit < 3; hit++)
            {
                // With the boss right of x = 9.5 the player stands 1.5 units to its left,
                // otherwise 1.5 to its right, and 0.2 lower. It then taps the arrow key pointing
                // at the boss so the blast fired by X goes its way.
                float side = boss.Position.X > 9.5f ? -1 : 1;
                player.Position = boss.Position + new Vector2(side * 1.5f, -0.2f);
                game.Press(side < 0 ? Keys.Right : Keys.Left);
                game.Press(Keys.X);
                // Waits 0.6 s between blasts. After three of them the stunned boss must be Frozen.
                game.Run(0.6);
            }
            Assert.Equal(BossActivityState.Frozen, boss.ActivityState);
        }

        /// <summary>
        /// Waits for a minion and freezes it.
        /// </summary>
        Enemy FrozenMinion(GameplayScreen gameplay)
        {
            // Waits up to 6 s for any living enemy, then calls Freeze on it repeatedly until it
            // reports frozen.
            game.RunUntil(() => game.Models(gameplay).OfType<Enemy>().Any(e => e.EnemyIsAlive), 6);
            Enemy minion = game.Models(gameplay).OfType<Enemy>().First(e => e.EnemyIsAlive);
            while (!minion.IsFrozen)
                minion.Freeze(PlayerType.Esko, Enemy.FreezeDuration);
            return minion;
        }

        [Fact]
        public void FrozenBossIsHurtOnlyByIceFromAboveAndDiesOfIt()
        {
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "K1");
            Level level = game.LevelOf(gameplay);
            Boss boss = game.Models(gameplay).OfType<Boss>().Single();
            Player player = game.PlayerOne(gameplay);
            // Replaces the boss's private random source with one seeded with 1, so its choices
            // repeat from run to run.
            typeof(Boss).GetField("random", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(boss, new Random(1));

            StunAndFreeze(gameplay, boss, player);
            Enemy minion = FrozenMinion(gameplay);
            // A frozen minion slid into the frozen boss from 1.6 units to its left at 4 units per
            // second turns into an IceBlock. Health stays at 100 and the boss stays frozen, so a
            // side hit does not count.
            minion.Position = boss.Position + new Vector2(-1.6f, 0);
            minion.Body.LinearVelocity = new Vector2(4, 0);
            game.RunUntil(() => game.Models(gameplay).OfType<IceBlock>().Any(), 1);
            Assert.Equal(100, boss.HealthPercentage);
            Assert.Equal(BossActivityState.Frozen, boss.ActivityState);

            IceBlock ice = game.Models(gameplay).OfType<IceBlock>().Single();
            // The same ice dropped from 2.2 units above at 11 units per second takes 100 down to
            // 66 and thaws the boss.
            ice.Position = boss.Position + new Vector2(0, 2.2f);
            ice.Body.LinearVelocity = new Vector2(0, -11);
            game.Run(0.5);
            Assert.Equal(66, boss.HealthPercentage);
            Assert.Equal(FrozenState.Thawed, boss.FreezeState);

            // A second round, with the frozen minion placed 2.5 units above the boss, kills it.
            // The level is won, the next code is "B1", and the score rises by at least ten
            // PointsValue.
            StunAndFreeze(gameplay, boss, player);
            minion = FrozenMinion(gameplay);
            int score = gameplay.GameProgress.PlayerScore;
            minion.Position = boss.Position + new Vector2(0, 2.5f);
            game.Run(1);
            Assert.False(boss.IsAlive);
            Assert.True(level.ReachedExit);
            Assert.Equal("B1", gameplay.GameProgress.CurrentLevel);
            Assert.True(gameplay.GameProgress.PlayerScore >= score + Enemy.PointsValue * 10);
        }

        [Fact]
        public void BonusLevelEndsOnTimeAndLeadsOn()
        {
            // Bonus level "B1" has no exit, so it ends only when its time runs out. Space then
            // moves to level "11" with a fresh Level.
            GameplayScreen gameplay = game.Play(PlayerType.Esko, "B1");
            Level level = game.LevelOf(gameplay);
            Assert.Equal(LevelType.BonusLevel, level.LevelType);
            Assert.Null(GameFixture.Field<FixedPointModel>(level, "exit"));
            SetTime(level, 0.05);
            game.Run(0.2);
            game.Press(Keys.Space);
            Assert.Equal("11", gameplay.GameProgress.CurrentLevel);
            Assert.NotSame(level, game.LevelOf(gameplay));
        }

        [Fact]
        public void SecondPlayerJoinsAGlaciGameStaysForTheNextLevelAndTheBossTargetsBoth()
        {
            // Start on player two's pad adds a second Player, controlled by PlayerIndex.Two, to a
            // Glaci game on "154".
            GameplayScreen gameplay = game.Play(PlayerType.Glaci, "154");
            game.PressButton(PlayerIndex.Two, Buttons.Start);
            game.Run(0.1);
            Assert.Equal(PlayerIndex.Two, game.Models(gameplay).OfType<Player>().Last().ControllerIndex);

            // Sending player one to the exit leads to "M8". Both players carry over, and the
            // boss's private targetedPlayers list holds the two of them in model order.
            game.PlayerOne(gameplay).Position = GameFixture.Field<FixedPointModel>(game.LevelOf(gameplay), "exit").Position;
            game.Run(2.2);
            Assert.Equal("M8", gameplay.GameProgress.CurrentLevel);
            Player[] players = game.Models(gameplay).OfType<Player>().ToArray();
            Assert.Equal(2, players.Length);
            Boss boss = game.Models(gameplay).OfType<Boss>().Single();
            Assert.Equal(players, GameFixture.Field<System.Collections.Generic.List<Player>>(boss, "targetedPlayers"));
        }
    }
}
