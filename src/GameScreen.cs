using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace FreezeEverything
{
    /// <summary>
    /// A screen is a single layer that has update and draw logic, and which
    /// can be combined with other layers to build up a complex menu system.
    /// For instance the main menu, the options menu, the "are you sure you
    /// want to quit" message box, and the main game itself are all implemented
    /// as screens.
    /// </summary>
    public abstract class GameScreen : IDisposable
    {
        #region Fields

        /// <summary>
        /// Screens are popups only when a subclass sets this.
        /// </summary>
        bool isPopup = false;
        string name;
        TimeSpan transitionOnTime = TimeSpan.Zero;
        TimeSpan transitionOffTime = TimeSpan.Zero;

        float transitionPosition = 1;
        /// <summary>
        /// New screens start transitioning on, from TransitionPosition 1 (fully off).
        /// </summary>
        ScreenState screenState = ScreenState.TransitioningOn;
        bool isExiting = false;

        bool otherScreenHasFocus;

        bool isInitialized;

        ScreenManager screenManager;

        PlayerIndex? controllingPlayer;

        #endregion

        #region Properties

        public GameScreen()
        {
            // Defaults the name to the runtime class name, used in the console log lines.
            this.Name = this.GetType().Name;
        }

        /// <summary>
        /// Normally when one screen is brought up over the top of another,
        /// the first screen will transition off to make room for the new
        /// one. This property indicates whether the screen is only a small
        /// popup, in which case screens underneath it do not need to bother
        /// transitioning off.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            set { isPopup = value; }
        }

        /// <summary>
        /// Gets the name of the screen.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets the amount of time that this screen takes to transition on.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            set { transitionOnTime = value; }
        }

        /// <summary>
        /// Gets the amount of time that this screen takes to transition off.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            set { transitionOffTime = value; }
        }

        /// <summary>
        /// Gets the current position of the screen transition, ranging
        /// from zero (fully active, no transition) to one (transitioned
        /// fully off to nothing).
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        /// <summary>
        /// Gets the current screen transition state.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }

        /// <summary>
        /// There are two possible reasons why a screen might be transitioning
        /// off. It could be temporarily going away to make room for another
        /// screen that is on top of it, or it could be going away for good.
        /// This property indicates whether the screen is exiting for real:
        /// if set, the screen will automatically remove itself as soon as the
        /// transition finishes.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            set { isExiting = value; }
        }

        /// <summary>
        /// Checks whether this screen is active and can respond to user input.
        /// </summary>
        public bool IsActive
        {
            get
            {
                // A screen that is transitioning on already receives input.
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitioningOn ||
                        screenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// Indicates if this screen has been initialized through loaded content
        /// </summary>
        public bool IsInitialized
        {
            get { return isInitialized; }
            protected set { isInitialized = value; }
        }

        /// <summary>
        /// The parent screen manager.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        public virtual void Dispose()
        {
            // To be overriden by the inheriting screen
            // e.g. case: Have an overworld screen that's reentrant, 
            //      and then you run dispose on the original screen
        }

        /// <summary>
        /// Gets the index of the player who is currently controlling this screen,
        /// or null if it is accepting input from any player. This is used to lock
        /// the game to a specific player profile.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the screen.
        /// </summary>
        public virtual void Initialize()
        {
            // Overrides that skip the base call leave IsInitialized false.
            isInitialized = true;
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public virtual void LoadContent()
        {
        }


        /// <summary>
        /// Unload graphics content for the screen.
        /// </summary>
        public virtual void UnloadContent()
        {
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Runs the screen's logic, such as updating the transition position.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Stored so IsActive reflects the latest frame.
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                // If the screen is going away to die, it should transition off.
                screenState = ScreenState.TransitioningOff;

                // Only after the off transition reaches 1 is the screen removed and hidden.
                if (UpdateTransition(gameTime, transitionOffTime))
                {
                    // When the transition finishes, remove the screen.
                    ScreenManager.RemoveScreen(this);
                    // Cleared so a screen that is shown again does not immediately exit.
                    this.IsExiting = false;

                    screenState = ScreenState.Hidden;
                }
            }
            else if (this.screenState == ScreenState.Active)
                return; // Return if this screen is already transitioned in
            else if (UpdateTransition(gameTime, transitionOnTime)) // Otherwise, the screen should transition on and become active.
            {
                screenState = ScreenState.Active;

                Console.WriteLine("Transitioned screen (enter): " + this.Name);
            }
            else
            {

                screenState = ScreenState.TransitioningOn;

                Console.WriteLine("Transitioning screen (enter): " + this.Name);
            }
        }

        /// <summary>
        /// Allows the screen to handle user input.
        /// </summary>
        public virtual void HandleInput(InputState input)
        {
        }

        /// <summary>
        /// Lets the screen draw itself to the screen manager's sprite batch.
        /// </summary>
        /// <param name="gameTime"></param>
        public virtual void Draw(GameTime gameTime)
        {
            // Separate drawing to a virtual function
        }

        /// <summary>
        /// Tells the screen to go away. Unlike ScreenManager.RemoveScreen, which
        /// instantly kills the screen, this method respects the transition timings
        /// and will give the screen a chance to gradually transition off.
        /// </summary>
        public void ExitScreen()
        {
            // With no off time there is nothing to animate, so the screen is removed at once.
            if (TransitionOffTime == TimeSpan.Zero)
            {
                // If the screen has a zero transition time, remove it immediately.
                ScreenManager.RemoveScreen(this);

                Console.WriteLine("Removing screen: " + this.Name);
            }
            else
            {
                // Otherwise flag that it should transition off and then exit.
                IsExiting = true;

                Console.WriteLine("Exiting screen: " + this.Name);
            }
        }


        /// <summary>
        /// Helper for updating the screen transition position.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time)
        {
            // How much should we move by?
            float transitionDelta = 0f;

            // A zero time moves the whole range in one step, avoiding a divide by zero.
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta =
                    (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                             time.TotalMilliseconds);

            // Update the transition position.
            if (this.ScreenState == ScreenState.TransitioningOff)
            {
                // Clamped so a long frame cannot overshoot, which lets the exact comparison with 1
                // succeed.
                TransitionPosition = MathHelper.Clamp(TransitionPosition + transitionDelta, 0, 1);

                if (TransitionPosition == 1)
                    return true;
            }
            else if (this.ScreenState == ScreenState.TransitioningOn)
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition - transitionDelta, 0, 1);

                if (TransitionPosition == 0)
                    return true;
            }
            
            // Also reached when the state is neither transitioning on nor off.
            return false;
        }
        #endregion
    }
}
