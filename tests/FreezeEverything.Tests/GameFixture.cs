using System;
using System.Collections.Generic;
using System.Linq;
using FreezeEverything.Actors;
using FreezeEverything.Model;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FreezeEverything.Tests
{
    /// <summary>
    /// The program's own Game, stepped frame by frame with a fixed 1/60 s so the tests set the
    /// time; input is handed to the topmost screen as the screen manager does.
    /// </summary>
    public class TestGame : FreezeEverythingGame
    {
        static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        TimeSpan total;

        internal ScreenManager Screens
        {
            get { return Components.OfType<ScreenManager>().First(); }
        }

        public void Run(double seconds)
        {
            for (double t = 0; t < seconds; t += FrameTime.TotalSeconds)
            {
                total += FrameTime;
                GameTime gameTime = new GameTime(total, FrameTime);
                Update(gameTime);
                Draw(gameTime);
            }
        }

        /// <summary>
        /// Runs frame by frame until the condition holds, for at most the given time.
        /// </summary>
        internal void RunUntil(Func<bool> done, double seconds)
        {
            for (double t = 0; t < seconds && !done(); t += FrameTime.TotalSeconds)
                Run(FrameTime.TotalSeconds);
        }

        internal T Top<T>() where T : GameScreen
        {
            return Screens.GetScreens().OfType<T>().LastOrDefault();
        }

        internal GameScreen TopScreen
        {
            get { return Screens.GetScreens().Last(s => s.ScreenState == ScreenState.Active || s.ScreenState == ScreenState.TransitioningOn); }
        }

        /// <summary>
        /// Presses the keys on the keyboard (player one) for one frame, then releases them.
        /// </summary>
        internal void Press(params Keys[] keys)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(keys);
            TopScreen.HandleInput(input);
            Run(1 / 60.0);
        }

        /// <summary>
        /// Holds the keys down for the given time, as a player keeps them pressed.
        /// </summary>
        internal void Hold(double seconds, params Keys[] keys)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(keys);
            for (double t = 0; t < seconds; t += 1 / 60.0)
            {
                TopScreen.HandleInput(input);
                input.LastKeyboardStates[0] = input.CurrentKeyboardStates[0];
                Run(1 / 60.0);
            }
        }

        internal void PressButton(PlayerIndex pad, Buttons button)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[(int)pad] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(button), new GamePadDPad());
            TopScreen.HandleInput(input);
            Run(1 / 60.0);
        }

        /// <summary>
        /// Clears the screens and opens a new main menu, as the game does when it returns to it.
        /// </summary>
        internal MainMenuScreen ShowMenu()
        {
            foreach (GameScreen screen in Screens.GetScreens())
                Screens.RemoveScreen(screen);
            MainMenuScreen menu = new MainMenuScreen();
            Screens.AddScreen(menu, null);
            Run(1);
            return menu;
        }

        /// <summary>
        /// Starts a game at the given level code as the menu's START does.
        /// </summary>
        internal GameplayScreen Play(PlayerType playerType, string levelCode)
        {
            ShowMenu();
            GameplayScreen gameplay = new GameplayScreen(playerType, PlayerIndex.One);
            gameplay.GameProgress.CurrentLevel = levelCode;
            LoadingScreen.Load(Screens, true, PlayerIndex.One, gameplay);
            Run(1.5);
            return gameplay;
        }

        internal Level LevelOf(GameplayScreen gameplay)
        {
            return GameFixture.Field<Level>(gameplay, "level");
        }

        internal List<IModelable> Models(GameplayScreen gameplay)
        {
            return GameFixture.Field<List<IModelable>>(LevelOf(gameplay), "models");
        }

        internal Player PlayerOne(GameplayScreen gameplay)
        {
            return Models(gameplay).OfType<Player>().First();
        }
    }

    public class GameFixture : IDisposable
    {
        public TestGame Game { get; private set; }
        internal Type[] FirstScreens, ScreensAtTenSeconds;

        public GameFixture()
        {
            Game = new TestGame();
            Game.RunOneFrame();
            FirstScreens = Game.Screens.GetScreens().Select(s => s.GetType()).ToArray();
            Game.Run(11.5);
            ScreensAtTenSeconds = Game.Screens.GetScreens().Select(s => s.GetType()).ToArray();
        }

        public void Dispose()
        {
            Game.Dispose();
        }

        internal static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
