using System;

using BlackjackStreakClient.Authentication;
using BlackjackStreakClient.Platform;
using BlackjackStreakGame.Common;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient
{
    /// <summary>
    /// Sets up the global state at launch and for each new game.
    /// </summary>
    public static class GlobalStateController
    {
        /// <summary>
        /// Points the service calls at the service, sets the clock and reads the personal best list.
        /// </summary>
        public static void Initialize(RequestSecurityTokenResponseStore rstrStore, string baseURI, Version clientVersion)
        {
            ServiceClient.TokenStore = rstrStore;
            ServiceClient.BaseURI = baseURI;
            ServiceClient.ClientVersion = clientVersion;

            // The clock is created and refreshed here before any game can read GlobalState.Time.
            GlobalState.Time = new NetworkAdjustedTime();
            GlobalState.Time.Refresh();

            LocalHighScoreStore.ReadHighScores();
        }

        /// <summary>
        /// Starts a new game session of the given type.
        /// </summary>
        public static void CreateNewGame(GlobalState.GameTypeEnum gameType)
        {
            GlobalState.GameType = gameType;
            // Each game gets a fresh session, dealer and controller. The controller reaches the
            // dealer through GlobalState.Dealer, so all three are replaced together.
            GlobalState.GameModel = new GameSession();
            // An OnlineDealer is used whatever gameType is.
            GlobalState.Dealer = new OnlineDealer();
            GlobalState.Controller = new GameSessionController();
        }

        /// <summary>
        /// Adds the round's score to the personal best list.
        /// </summary>
        public static void AddHighScore(RoundScoreContext ctx)
        {
            OfflineHighScoreListEntry entry = new OfflineHighScoreListEntry();
            entry.Score = ctx.Score.RoundScore;
            entry.Longest16PlusStreak = ctx.Score.Longest16PlusStreak;
            entry.HighestHit = ctx.Score.HighestHit;
            entry.TotalHandsPlayed = ctx.Score.TotalHandsPlayed;
            entry.LetItRideTimes = ctx.Score.LetItRideTimes;
            entry.HighestLetItRideWager = ctx.Score.HighestLetItRideWager;
            // The entry is stamped with the device clock, not GlobalState.Time.
            entry.UtcDate = DateTime.UtcNow;

            LocalHighScoreStore.AddHighScore(entry);
            // LastHighScore keeps the entry just added for the current session.
            GlobalState.GameModel.LocalPlayer.LastHighScore = entry;
        }
    }
}
