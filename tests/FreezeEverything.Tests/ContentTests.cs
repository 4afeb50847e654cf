/*
 * Checks the compiled content through the shared content manager that SpriteManager exposes, using
 * the game the collection fixture has already started. The first test loads every compiled asset
 * under the output's Content folder. The second checks that three fonts each draw a visible space.
 * The third checks that a boss's big fire attack puts particles into the fireball effect.
 */
using System.IO;
using System.Linq;
using FreezeEverything.Actors.Enemies;
using FreezeEverything.Actors.Projectiles;
using FreezeEverything.Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury;
using Xunit;

namespace FreezeEverything.Tests
{
    [Collection("game")]
    public class ContentTests
    {
        readonly TestGame game;

        public ContentTests(GameFixture fixture)
        {
            game = fixture.Game;
        }

        [Fact]
        public void EveryBuiltAssetLoadsThroughTheSharedContentManager()
        {
            string root = Path.Combine(System.AppContext.BaseDirectory, "Content");
            // Turns each .xnb path into the asset name the content manager expects. The name is
            // relative to Content, the range drops the four characters of ".xnb", and backslashes
            // become forward slashes, so Content\Fonts\Hud.xnb becomes Fonts/Hud.
            string[] names = Directory.GetFiles(root, "*.xnb", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(root, f)[..^4].Replace('\\', '/')).ToArray();
            // A lower bound, so a missing or half-copied Content folder fails here instead of the
            // loop passing over nothing.
            Assert.True(names.Length >= 349);
            foreach (string name in names)
                Assert.NotNull(SpriteManager.ContentManager.Load<object>(name));
        }

        [Fact]
        public void EveryFontGivesASpaceWidth()
        {
            foreach (string name in new[] { "menufont", "gamefont", "Fonts/Hud" })
            {
                SpriteFont font = SpriteManager.ContentManager.Load<SpriteFont>(name);
                // The space is measured as the difference between two strings that differ only by
                // it, so the rest of the string cancels out. It must be at least a third of a
                // digit's width.
                float space = font.MeasureString("1P 0").X - font.MeasureString("1P0").X;
                Assert.True(space >= font.MeasureString("0").X / 3, name);
            }
        }

        [Fact]
        public void BossFireballLeavesATrailThatFades()
        {
            GameplayScreen gameplay = game.Play(Actors.PlayerType.Esko, "K1");
            Boss boss = game.Models(gameplay).OfType<Boss>().Single();
            ParticleEffect trail = SpriteManager.ContentManager.Load<ParticleEffect>("Effects/fireball");
            // Set by reflection before the attack starts, so the second of frames that follows
            // throws the big fire attack. The content manager caches what it loads, so trail is
            // the same effect instance the game draws.
            typeof(Boss).GetProperty("IsBigFireAttack").SetValue(boss, true);
            boss.ThrowFireAttackState = Actors.AttackState.AttackStarted;
            game.Run(1);
            // Between 1 and 150 live particles: the trail was emitted, and older particles went
            // away instead of piling up.
            Assert.InRange(trail.ActiveParticlesCount, 1, 150);
        }
    }
}
