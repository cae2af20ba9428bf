/*
 * Declares the dealer contract as an abstract class that views bind to. Each game action is a
 * method that takes a completion delegate, so dealt cards and other results arrive through
 * callbacks rather than return values. StartGame also takes an error handler and a round-ended
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient
{
    /// <summary>
    /// Encapsulates game logic to which views can bind
    /// </summary>
    public abstract class IDealer
    {
        public delegate void StartGameComplete();
        public delegate void RoundEndedHandler();

        public abstract void StartGame(StartGameComplete callback, ErrorHandler errorCallback, RoundEndedHandler roundEndedCallback);

        /// <summary>
        /// The callback gets the dealt cards together with a LetItRide flag of the kind NewHand
        /// takes.
        /// </summary>
        public delegate void NewHandComplete(List<Card> cards, bool LetItRide);
        public abstract void NewHand(NewHandComplete callback, bool LetItRide);

        public delegate void HitComplete(Card card);
        public abstract void Hit(HitComplete callback);

        public delegate void DoubleDownComplete(Card card);
        public abstract void DoubleDown(DoubleDownComplete callback);

        public delegate void SplitComplete(List<Card> cards);
        public abstract void Split(SplitComplete callback);

        public delegate void NextSplitHandComplete();
        public abstract void NextSplitHand(NextSplitHandComplete callback);

        public delegate void EndGameComplete();
        /// <summary>
        /// DebugHands is optional and defaults to null.
        /// </summary>
        public abstract void EndGame(EndGameComplete callback, bool CompletedFinalHand, List<Hand> DebugHands = null);

        /// <summary>
        /// Receives both the exception and an HTTP status code for the failure.
        /// </summary>
        public delegate void ErrorHandler(Exception Error, HttpStatusCode status);

        public delegate void GetOnlineScoresComplete(List<OnlineHighScoreListEntry> scores, TopScoresSummary summary);
        public abstract void GetOnlineScores(GetOnlineScoresComplete callback);
    }
}
