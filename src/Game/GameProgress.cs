/*
 * Holds one run's mutable progress: level names, gems, lives, the active player type, and a score
 * whose setter awards extra lives.
 */
namespace FreezeEverything.Game
{
    class GameProgress
    {
        public string CurrentLevel;

        public int GemsCollected;

        public string OnContinueLevel;
        int playerScore = 0;
        int pointBank = 0;
        //Every 10,000 points gives the player an extra life.
        public int PlayerScore { 
            get { return playerScore; } 
            set {
                var points = value - playerScore;
                pointBank += points;
                // The test is strictly greater, so a bank of exactly 10000 adds no life; going
                // from 0 to 10001 leaves 1 in the bank and adds one life. One set adds at most one
                // life.
                if (pointBank > 10000)
                {
                    pointBank -= 10000;
                    PlayerLives++;
                }
                playerScore = value;
            } 
        }

        public int PlayerLives;

        public Actors.PlayerType ActivePlayerType;

        public GameProgress(int startingLives, Actors.PlayerType playerType)
        {
            CurrentLevel = "1";
            GemsCollected = 0;
            PlayerScore = 0;
            PlayerLives = startingLives;
            ActivePlayerType = playerType;
            OnContinueLevel = "1";
        }
    }
}
