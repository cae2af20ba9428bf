/*
 * Holds the client's game state as plain data with no logic of its own. A GameSession owns one
 * LocalPlayer, the current phase, the card shoe and flags for which moves are available. Other
 * code reads and sets these public fields directly.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient
{
    /// <summary>
    /// Pairs an action's display text with the score that resulted from it.
    /// </summary>
    public class ActionDescription
    {
        public string ActionText { get; set; }
        public int ResultScore { get; set; }

        public ActionDescription(string _actionText, int _resultScore)
        {
            ActionText = _actionText;
            ResultScore = _resultScore;
        }
    }

    public class LocalPlayer
    {
        public List<Hand> Hands = new List<Hand>();
        public Hand CurrentHand = null;
        public RoundScoreContext ScoreCtx = new RoundScoreContext();
        public OfflineHighScoreListEntry LastHighScore = null;
        /// <summary>
        /// An observable collection, so a bound view is notified as each action is appended.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ActionDescription> HandActions = new System.Collections.ObjectModel.ObservableCollection<ActionDescription>();
    }

    public class GameSessionError
    {
        public Exception e;
    }

    public class GameSession
    {
        public enum GamePhaseValue { PlayFirstGameConfirm, CalculatingScores, WaitingForScores, WaitingForNextGame, PendingGameStart, HandOver, PlayingHand, ViewingOfflineLastHand, ViewingOfflineHighScores };

        public LocalPlayer LocalPlayer = new LocalPlayer();
        public GameSessionError Error;
        public GamePhaseValue GamePhase;
        public DateTime RoundEnd;

        public CardShoe Cards;
        public bool HitAvailable;
        public bool SplitAvailable;
        public bool DoubleDownAvailable;
        /// <summary>
        /// Starts at DateTime.MinValue, which is earlier than any real time.
        /// </summary>
        public DateTime DoubleDownBustCooldownTime = DateTime.MinValue;
    }
}
