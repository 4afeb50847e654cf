using System;
using System.Linq;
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
    }

    public class GameFixture : IDisposable
    {
        public TestGame Game { get; private set; }

        public GameFixture()
        {
            Game = new TestGame();
            Game.RunOneFrame();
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
