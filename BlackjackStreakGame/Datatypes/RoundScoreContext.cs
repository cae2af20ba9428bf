/*
 * Carries a round's running score and its current 16-to-21 hand streak.
 */
namespace BlackjackStreakGame.Datatypes
{
    public class RoundScoreContext
    {
        public GameScore Score = new GameScore();

        public int Over16Streak;
    }
}
