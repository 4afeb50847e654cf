/*
 * Game entry class. It sets up a 1280x720 back buffer with a variable time step and registers a
 * ScreenManager that shares SpriteManager's content. It queues the main menu beneath two intro
 * slides, and Update closes the slides from total game time until the menu shows. GraphicsManager
 * is a static copy of the device manager for use outside this class.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using FreezeEverything.Game;
using FreezeEverything.View;

namespace FreezeEverything
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class FreezeEverythingGame : Microsoft.Xna.Framework.Game
    {
        const int TargetFrameRate = 60;
        const int BackBufferWidth = 1280;
        const int BackBufferHeight = 720;

        GraphicsDeviceManager graphics;
        ScreenManager screenManager;
        BackgroundScreen cyratorScreen;
        BackgroundScreen xScreen;
        public static GraphicsDeviceManager GraphicsManager;
        private bool onMainMenuScreen = false;

        public FreezeEverythingGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = BackBufferWidth;
            graphics.PreferredBackBufferHeight = BackBufferHeight;

            // Set the spriteutils' defaultGraphicsDevice
            SpriteUtils.SetGraphicsDevice(graphics.GraphicsDevice);

            GraphicsManager = graphics;

            Content.RootDirectory = "Content";

            screenManager = new ScreenManager(this);
            // SpriteManager's content is set up from the game services first, so the screen
            // manager can reuse that same ContentManager.
            SpriteManager.SetContent(screenManager.Game.Services);
            screenManager.ContentManager = SpriteManager.ContentManager;
            Components.Add(screenManager);

            // Set up the first two slides and fade times
            cyratorScreen = new BackgroundScreen("SecondScreen");
            cyratorScreen.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            cyratorScreen.TransitionOffTime = TimeSpan.FromSeconds(1.5);
            cyratorScreen.Name = "CYRATOR Screen";

            xScreen = new BackgroundScreen("FirstScreen");
            xScreen.TransitionOnTime = TimeSpan.FromSeconds(1.0);
            xScreen.TransitionOffTime = TimeSpan.FromSeconds(1.0);
            xScreen.Name = "X Screen";
            
            // Set up the first main menu screen to activate after the two first slides.
            MainMenuScreen mainMenuScreen = new MainMenuScreen();
            mainMenuScreen.TransitionOnTime = TimeSpan.FromSeconds(1);
            mainMenuScreen.TransitionOffTime = TimeSpan.FromSeconds(0.5);
            
            // The adding order pairs with Update: cyratorScreen, added last, is exited first at 5
            // s, then xScreen at 10 s, which leaves the menu added first.
            screenManager.AddScreen(mainMenuScreen, null);
            screenManager.AddScreen(xScreen, null);
            screenManager.AddScreen(cyratorScreen, null);

            // With a variable time step, Update runs once per frame and ElapsedGameTime varies, so
            // time-based code elsewhere must scale by it.
            IsFixedTimeStep = false;
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Shared sprites and sounds are loaded before base.LoadContent lets components load
            // their own content.
            SpriteManager.LoadEverything();
            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        protected override void Update(GameTime gameTime)
        {
            // Components, including the screen manager, update first; the slide timing below only
            // decides when to exit screens.
            base.Update(gameTime);

            // If we're already showing the main menu, don't let the slides interfere
            if (onMainMenuScreen) return;

            else if (gameTime.TotalGameTime.TotalSeconds > 5.0)
            {
                if (!cyratorScreen.IsExiting)
                {
                    Console.WriteLine("Exiting first screen.");
                    cyratorScreen.ExitScreen();
                }
                // Example: on the first frame past 10.0 s, xScreen begins its 1 s fade off and the
                // flag is set, so later frames return at once and never touch the slides again.
                if (gameTime.TotalGameTime.TotalSeconds > 10.0)
                {
                    if (!xScreen.IsExiting)
                    {
                        Console.WriteLine("Exiting second screen.");
                        xScreen.ExitScreen();
                    }
                    onMainMenuScreen = true;
                }
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            // The back buffer is cleared to black before the screens draw, so screen transitions
            // fade over black.
            graphics.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
}
