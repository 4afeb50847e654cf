/*
 * Exercises the screen flow of the shared game: the start-up slides recorded by GameFixture,
 * transitions, the main menu, the idle story, exit confirmation, password entry, sound cleanup,
 * colour blending and the ending screen. Menus are driven with TestGame.Press, which hands a
 * one-frame keyboard state to the topmost active or incoming screen and then runs a frame. Private
 * fields are read by reflection to check state the screens keep to themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FreezeEverything.Actors;
using FreezeEverything.Game;
using FreezeEverything.Screens;
using FreezeEverything.View;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FreezeEverything.Tests
{
    [Collection("game")]
    public class ScreenTests
    {
        readonly GameFixture fixture;
        readonly TestGame game;

        public ScreenTests(GameFixture fixture)
        {
            this.fixture = fixture;
            game = fixture.Game;
        }

        [Fact]
        public void SlidesGiveWayToTheMenuAfterTenSeconds()
        {
            // On the first frame the menu sits on top of two background screens. After the
            // fixture's 11.5 s only the menu remains.
            Assert.Equal(new[] { typeof(MainMenuScreen), typeof(BackgroundScreen), typeof(BackgroundScreen) }, fixture.FirstScreens);
            Assert.Equal(new[] { typeof(MainMenuScreen) }, fixture.ScreensAtTenSeconds);
        }

        [Fact]
        public void ScreensTransitionOnOverTheirTime()
        {
            MainMenuScreen menu = game.ShowMenu();
            StoryScreen story = new StoryScreen();
            // With a one-second transition, half a second in the story is still transitioning on,
            // with its position between 0.4 and 0.6.
            story.TransitionOnTime = TimeSpan.FromSeconds(1);
            game.Screens.AddScreen(story, null);
            game.Run(0.5);
            Assert.Equal(ScreenState.TransitioningOn, story.ScreenState);
            Assert.InRange(story.TransitionPosition, 0.4f, 0.6f);
        }

        [Fact]
        public void MenuStepsThroughItsEntriesAndCreditsReturnOnSpace()
        {
            MainMenuScreen menu = game.ShowMenu();
            // MenuEntries is a non-public property declared on the base MenuScreen, so it is
            // looked up on that type.
            IList<MenuEntry> entries = (IList<MenuEntry>)typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
            Assert.Equal(new[] { "START", "PASSWORD", "CREDITS", "EXIT" }, entries.Select(e => e.Text));

            // Two Downs from START land on CREDITS. Enter shows the scrolling credits, and Space
            // returns to the menu.
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            game.Run(1);
            Assert.IsType<ScrollingScreen>(game.TopScreen);

            game.Press(Keys.Space);
            game.Run(1);
            Assert.IsType<MainMenuScreen>(game.TopScreen);
        }

        [Fact]
        public void IdleMenuShowsTheStoryUntilSpace()
        {
            game.ShowMenu();
            // After 31 idle seconds on the menu the story screen comes up. Space takes it back to
            // the menu.
            game.Run(31);
            Assert.IsType<StoryScreen>(game.TopScreen);
            game.Press(Keys.Space);
            game.Run(2);
            Assert.IsType<MainMenuScreen>(game.TopScreen);
        }

        [Fact]
        public void ExitAsksFirstThenQuitsOnEnter()
        {
            MainMenuScreen menu = game.ShowMenu();
            // Escape only raises the private confirmExitGame flag, and B clears it again.
            game.Press(Keys.Escape);
            Assert.True(GameFixture.Field<bool>(menu, "confirmExitGame"));
            game.Press(Keys.B);
            Assert.False(GameFixture.Field<bool>(menu, "confirmExitGame"));

            game.Press(Keys.Escape);
            Assert.True(GameFixture.Field<bool>(menu, "confirmExitGame"));
            // _shouldExit is the framework Game's private exit flag. It is read to see that Enter
            // confirmed the exit, then reset so the shared game goes on running for later tests.
            FieldInfo shouldExit = typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            game.Press(Keys.Enter);
            Assert.True((bool)shouldExit.GetValue(game));
            shouldExit.SetValue(game, false);
        }

        /// <summary>
        /// Types a word on the password screen. For each letter it presses Down once for every
        /// letter after 'A', then Right to move on, so "C" takes two Downs and a Right.
        /// </summary>
        static void Type(TestGame game, string word)
        {
            foreach (char letter in word)
            {
                for (char c = 'A'; c < letter; c++)
                    game.Press(Keys.Down);
                game.Press(Keys.Right);
            }
        }

        [Fact]
        public void PasswordChoosesTheCampaignAndLevelThatStartPlays()
        {
            MainMenuScreen menu = game.ShowMenu();
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            Assert.IsType<PasswordScreen>(game.TopScreen);

            // FUDGED selects Glaci, and Space returns to the menu. The menu's START then plays
            // level "78" as Glaci.
            Type(game, "FUDGED");
            game.Press(Keys.Space);
            Assert.IsType<MainMenuScreen>(game.TopScreen);
            Assert.Equal(PlayerType.Glaci, GameFixture.Field<PlayerType>(menu, "currentPlayerType"));

            game.Press(Keys.Enter);
            game.Run(1.5);
            GameplayScreen gameplay = game.Top<GameplayScreen>();
            Assert.Equal("78", gameplay.GameProgress.CurrentLevel);
            Assert.Equal(PlayerType.Glaci, game.PlayerOne(gameplay).PlayerType);
        }

        [Fact]
        public void UnknownPasswordKeepsItsLettersAndEscapeLeaves()
        {
            game.ShowMenu();
            game.Press(Keys.Down);
            game.Press(Keys.Enter);
            PasswordScreen password = (PasswordScreen)game.TopScreen;
            // An unknown word keeps the password screen open with all six letters kept in its
            // private list. Escape leaves for the menu.
            Type(game, "ZZZZZZ");
            game.Press(Keys.Space);
            Assert.Same(password, game.TopScreen);
            Assert.Equal("ZZZZZZ", new string(GameFixture.Field<List<char>>(password, "characterList").ToArray()));
            game.Press(Keys.Escape);
            Assert.IsType<MainMenuScreen>(game.TopScreen);
        }

        [Fact]
        public void TrackedSoundsStopWhenALevelIsLeft()
        {
            // A sound played as tracked and looped is disposed by UnloadTempSounds. The untracked
            // play after it runs the same sound again once the cleanup is done.
            SoundEffectInstance tracked = SpriteManager.PlaySound(SoundList.Sounds.PlayersAreOnFireFromRedCrystal, true);
            tracked.IsLooped = true;
            SpriteManager.UnloadTempSounds();
            Assert.True(tracked.IsDisposed);
            SpriteManager.PlaySound(SoundList.Sounds.PlayersAreOnFireFromRedCrystal);
        }

        [Fact]
        public void ScorePopUpFadesOutOverItsLastSecond()
        {
            // BlendColors weighted 1 gives the first colour and weighted 0 the second. Weighted
            // 0.5 gives an alpha of 120 to 135, about halfway from 255 to 0.
            Assert.Equal(Color.White, SpriteUtils.BlendColors(Color.White, Color.Transparent, 1f));
            Color half = SpriteUtils.BlendColors(Color.White, Color.Transparent, 0.5f);
            Assert.InRange(half.A, 120, 135);
            Assert.Equal(Color.Transparent, SpriteUtils.BlendColors(Color.White, Color.Transparent, 0f));
        }

        [Fact]
        public void FinishingTwiceShowsTheEndingBothTimesAndMovesOn()
        {
            // Runs twice, so the second FinishedScreen must find its ending texture not yet
            // disposed. Each one gives way to the scrolling screen within 5.5 s and is then
            // removed.
            for (int run = 0; run < 2; run++)
            {
                game.ShowMenu();
                FinishedScreen finished = new FinishedScreen(new GameProgress(3, PlayerType.Esko));
                game.Screens.AddScreen(finished, null);
                Texture2D ending = GameFixture.Field<Texture2D>(finished, "backgroundScreen");
                Assert.False(ending.IsDisposed);
                game.Run(5.5);
                Assert.IsType<ScrollingScreen>(game.TopScreen);
                game.Screens.RemoveScreen(finished);
            }
        }
    }
}
