using System;

namespace BlackjackStreakGame.Datatypes
{
    /// <summary>
    /// Holds the data that is global to the game session.
    /// </summary>
    public class GameSessionGlobals
    {
        public static UInt64 GameID; // the game session ID

        public static DateTime RoundEndTime;
        
        /// <summary>
        /// Static, so one shoe is shared process-wide; it stays null until assigned.
        /// </summary>
        public static CardShoe Cards;
    }
}
