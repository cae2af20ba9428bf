using System;
using System.Collections.Generic;

using BlackjackStreakGame.Common;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient
{
    /// <summary>
    /// Holds the state that the app's pages and the game session share.
    /// </summary>
    public static class GlobalState
    {
        public enum GameTypeEnum { OnlineScores, OfflineScoresOnly };

        public static IDealer Dealer;
        public static GameSessionController Controller;
        public static GameSession GameModel;
        public static GameTypeEnum GameType;

        /// <summary>
        /// Round timing in the session and the dealer reads this clock, so it must be set before
        /// any game starts.
        /// </summary>
        public static NetworkAdjustedTime Time;

        public static List<OnlineHighScoreListEntry> OnlineHighScores;
        public static TopScoresSummary OnlineTopScores;

        /// <summary>
        /// What players/me answered for the signed-in player.
        /// </summary>
        public static MeRequestInfo OnlinePlayerInfo;
        /// <summary>
        /// When true, EndGame adds the city and country to the submitted results.
        /// </summary>
        public static bool ShareLocation;
    }
}
