namespace FreezeEverything
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and shows the credits and special thanks.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        MenuEntry creditsMenuEntry;
        MenuEntry speacialMenuEntry;

        /// <summary>
        /// Each selection of the credits entry shows the next line of this array, wrapping to the
        /// first after the last.
        /// </summary>
        static string[] credits = 
        {   
            "Sample Pixel Works Inc",
            "EXECUTIVE PRODUCER",
            "PRODUCER Carlos Vega Jr",
            "LEAD PROGRAMMER Sam Porter",
            "PROGRAMMING Alex Turner",
            "PROGRAMMING Chris Dalton",
            "CONSULTANT Diego Molina Jr",
            "ARTISTS",
            "ORIGINAL MUSIC",
            "QA TESTERS",
            "VOICE RECORDING",
            "ACCOUNTNG ADP"
        };

        static string[] speacial = 
        {   
            "GOD",
            "Mom/Elena Vega",
            "Dad/Carlos Vega Sen",
            "Sis/Lucia Vega",
            "Red/Mateo Ortiz",
            "KLPQ",
            "Tom Becker III",
            "Pieter Janssen",
            "Mark Ellis",
            "Dan Walsh",
            "Skyrunner",
            "UberGeekGames",
            "The QGuy",
            "Silver Dollar Games 1",
            "Loop Wizard",
            "Chubby Dog",
            "Pookie",
            "Fluffy",
            "Tofu",
            "Family",
            "Friends",
            "Microsoft",
            "Bill Gates",
            "Xbox Live",
            "XNA",
            "Gamer101",
            "Bytebug",
            "see games",
            "JForce Games",
            "Escondido, California"
        };

        /// <summary>
        /// Static, so the shown line survives closing and reopening the screen rather than
        /// restarting at the first entry.
        /// </summary>
        static int currentCredits = 0;
        static int currentSpeacial = 0;

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen() : base("CREDITS")
        {
            // Create our menu entries.
            creditsMenuEntry = new MenuEntry(string.Empty);
            speacialMenuEntry = new MenuEntry(string.Empty);

            // Must run after both entries exist, since it writes their Text.
            SetMenuEntryText();

            MenuEntry backMenuEntry = new MenuEntry("<- BACK");

            // Hook up menu event handlers.
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            speacialMenuEntry.Selected += SpeacialMenuEntrySelected;
            // Back reuses the screen's cancel handling, so it behaves like pressing cancel.
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(speacialMenuEntry);
            // Entries are added in display order: credits, special thanks, then back.
            MenuEntries.Add(backMenuEntry);

        }

        /// <summary>
        /// Fills in the latest values for the options screen menu text.
        /// </summary>
        void SetMenuEntryText()
        {
            // The index always stays within range because it only changes through the modulo step
            // below.
            creditsMenuEntry.Text = "CREDITS: " + credits[currentCredits];
            speacialMenuEntry.Text = "SPECIAL THANKS: " + speacial[currentSpeacial];
        }

        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Advances one line and wraps; with 12 lines, index 11 becomes (11 + 1) % 12 = 0.
            currentCredits = (currentCredits + 1) % credits.Length;

            SetMenuEntryText();
        }


        /// <summary>
        /// Event handler for when the Special Thanks menu entry is selected.
        /// </summary>
        void SpeacialMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Same wrap as credits; with 30 lines, index 29 returns to 0.
            currentSpeacial = (currentSpeacial + 1) % speacial.Length;

            SetMenuEntryText();
        }

    }
}
