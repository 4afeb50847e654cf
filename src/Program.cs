namespace FreezeEverything
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposing the game releases its graphics and content once Run returns.
            using (FreezeEverythingGame game = new FreezeEverythingGame())
            {
                game.Run();
            }
        }
    }
}
