/*
 * Runs one client-side blackjack round for the local player, with all state held in
 * GlobalState.GameModel. The public actions (StartGame, NewHand, Hit, Stand, DoubleDown, Split)
 * check the game phase and pass the request to the dealer. The dealer's completion callbacks then
 * update the hands, the HandActions score breakdown and the menu flags. Tick must be called
 * repeatedly, because it moves the phase on by time: CalculatingScores at RoundEnd,
 * WaitingForScores after StatsCalculationTime, and a new game after TimeBetweenRounds. Split hands
 * are played in list order, with HandComplete moving CurrentHand forward.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient
{
    public class GameSessionController
    {
        /// <summary>
        /// Reads GlobalState.Dealer on every access, so replacing the global dealer takes effect on
        /// the next call.
        /// </summary>
        private IDealer dealer { get { return GlobalState.Dealer; } }

        /// <summary>
        /// Clears all three flags first, so any phase other than PlayingHand leaves every action
        /// disabled.
        /// </summary>
        private void UpdateAvailableMenuOptions()
        {
            GlobalState.GameModel.HitAvailable = false;
            GlobalState.GameModel.DoubleDownAvailable = false;
            GlobalState.GameModel.SplitAvailable = false;
            if (GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.PlayingHand)
            {
                int softElevens;
                int total = GlobalState.GameModel.LocalPlayer.CurrentHand.CalculateStandardBlackjackTotal(out softElevens);
                // A 21 with softElevens at zero counts as blackjack here and blocks hitting.
                bool blackjack = (total == 21 && softElevens == 0);
                GlobalState.GameModel.HitAvailable = !blackjack && GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Count < Constants.Values.MaxCardsPerHand;
                if (GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Count == 2)
                {
                    // This depends on HitAvailable, so it must stay after that flag is set: a hand
                    // that can't hit can't double.
                    if (GlobalState.GameModel.HitAvailable && !GlobalState.GameModel.LocalPlayer.CurrentHand.DoubledDown)
                    {
                        GlobalState.GameModel.DoubleDownAvailable = true;
                    }
                    // Compares only the Face of the first two cards, and the cap counts the hands
                    // the player already has.
                    if (GlobalState.GameModel.LocalPlayer.Hands.Count < Constants.Values.MaxSplitHands && GlobalState.GameModel.LocalPlayer.CurrentHand.Cards[0].Face == GlobalState.GameModel.LocalPlayer.CurrentHand.Cards[1].Face)
                    {
                        GlobalState.GameModel.SplitAvailable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Caches the total on the hand before the bust check. HandComplete may move CurrentHand to
        /// the next split hand, so the menu flags are refreshed last, against whatever hand is
        /// current by then.
        /// </summary>
        private void UpdateGameState()
        {
            GlobalState.GameModel.LocalPlayer.CurrentHand.StandardBlackjackTotal = GlobalState.GameModel.LocalPlayer.CurrentHand.CalculateStandardBlackjackTotal();
            if (GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.PlayingHand && GlobalState.GameModel.LocalPlayer.CurrentHand.StandardBlackjackTotal > 21)
            {
                GlobalState.GameModel.LocalPlayer.CurrentHand.Result = Hand.HandResult.Bust;
                HandComplete();
            }
            UpdateAvailableMenuOptions();
        }

        /// <summary>
        /// Called from Tick once RoundEnd passes, and also handed to dealer.StartGame as its
        /// round-ended callback. The phase guard plus the immediate switch to CalculatingScores
        /// makes a second call do nothing. A high score is stored only if at least one hand was
        /// played, and handOver tells the dealer whether the current hand already has a result.
        /// </summary>
        private void RoundEndHandler()
        {
            if (GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.PlayingHand || GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.HandOver)
            {
                GlobalState.GameModel.GamePhase = GameSession.GamePhaseValue.CalculatingScores;
                if (GlobalState.GameModel.LocalPlayer.ScoreCtx.Score.TotalHandsPlayed > 0)
                {
                    GlobalStateController.AddHighScore(GlobalState.GameModel.LocalPlayer.ScoreCtx);
                }
                bool handOver = GlobalState.GameModel.LocalPlayer.CurrentHand.Result != Hand.HandResult.None;
                dealer.EndGame(new IDealer.EndGameComplete(EndGameComplete), handOver, null);
            }
        }

        public void EndGameComplete()
        {
            
        }

        /// <summary>
        /// Timing example with RoundEnd at t: scoring starts at t, online scores are requested at t
        /// + StatsCalculationTime, and StartGame runs at t + TimeBetweenRounds even if the scores
        /// have not arrived yet.
        /// </summary>
        public void Tick()
        {
            // check for events going off that require action outside button presses, i.e. out API calls
            if (GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.PlayingHand || GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.HandOver)
            {
                if (GlobalState.GameModel.RoundEnd <= GlobalState.Time.UtcNow)
                {
                    RoundEndHandler();
                }
            }
            else if (GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.CalculatingScores)
            {
                if (GlobalState.GameModel.RoundEnd + Constants.Values.StatsCalculationTime <= GlobalState.Time.UtcNow)
                {
                    GlobalState.GameModel.GamePhase = GameSession.GamePhaseValue.WaitingForScores;
                    dealer.GetOnlineScores(new IDealer.GetOnlineScoresComplete(GetOnlineScoresCompleteHandler));
                }
            }
            else if (GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.WaitingForNextGame || GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.WaitingForScores)
            {
                // see if it's time to start a new round now
                if (GlobalState.GameModel.RoundEnd + Constants.Values.TimeBetweenRounds <= GlobalState.Time.UtcNow)
                {
                    StartGame();
                }
            }
        }

        /// <summary>
        /// Moves to WaitingForNextGame only if still waiting, so scores that arrive after a new
        /// game has begun leave its phase alone.
        /// </summary>
        private void GetOnlineScoresCompleteHandler(List<OnlineHighScoreListEntry> scores, TopScoresSummary summary)
        {
            GlobalState.OnlineHighScores = scores;
            GlobalState.OnlineTopScores = summary;
            if (GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.WaitingForScores)
                GlobalState.GameModel.GamePhase = GameSession.GamePhaseValue.WaitingForNextGame;
        }

        /// <summary>
        /// The hit count is the card count minus the two starting cards. For example, 4 cards log
        /// "HIT 2 TIMES" with HitBonus(4). Nothing is logged when the score is zero or less.
        /// </summary>
        private void ReportHitAction()
        {
            int score = CurrentHandScoreWithHitsAndNoBonuses();
            if (score > 0)
            {
                int hits = GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Count - 2;
                GlobalState.GameModel.LocalPlayer.HandActions.Add(new ActionDescription("HIT " + hits + " " + (hits == 1 ? "TIME" : "TIMES") + "  (+ " + Hand.HitBonus(GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Count).ToString("#,#") + ")", score));
            }
        }

        /// <summary>
        /// Only builds HandActions entries; the score context is changed afterwards by
        /// CalculateScoreAndUpdateContext in HandComplete. Example: a total of 18 on 3 cards logs
        /// 18 + HitBonus(3) + StreakBonus(Over16Streak + 1).
        /// </summary>
        private void ReportGameEndActions()
        {
            if (GlobalState.GameModel.LocalPlayer.CurrentHand.StandardBlackjackTotal <= 21)
            {
                // start with cards + hits bonus for a standard blackjack score
                int updatedScore = GlobalState.GameModel.LocalPlayer.CurrentHand.StandardBlackjackTotal + Hand.HitBonus(GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Count);
                // add the streak bonus
                bool above16 = GlobalState.GameModel.LocalPlayer.CurrentHand.StandardBlackjackTotal >= 16 && GlobalState.GameModel.LocalPlayer.CurrentHand.StandardBlackjackTotal < 21;
                // A total of exactly 21 is outside the 16–20 range, so it gets StreakBonus(0). The
                // + 1 counts this hand, because the context has not yet been updated for it.
                int streak = Hand.StreakBonus(above16 ? GlobalState.GameModel.LocalPlayer.ScoreCtx.Over16Streak + 1 : 0);
                updatedScore += streak;
                if (streak > 0) GlobalState.GameModel.LocalPlayer.HandActions.Add(new ActionDescription("16+ STREAK (+ " + streak.ToString("#,#") + ")", updatedScore));
                // take care of score multipliers
                int finalScore = updatedScore;
                if (GlobalState.GameModel.LocalPlayer.CurrentHand.StandardBlackjackTotal == 21)
                {
                    // The cast truncates, so 25 becomes 37.
                    finalScore = (int)(finalScore * 1.5);
                    GlobalState.GameModel.LocalPlayer.HandActions.Add(new ActionDescription("21 BONUS (x 1.5)", finalScore));
                }
                if (GlobalState.GameModel.LocalPlayer.CurrentHand.DoubledDown)
                {
                    finalScore *= 2;
                    GlobalState.GameModel.LocalPlayer.HandActions.Add(new ActionDescription("DOUBLE DOWN (x 2)", finalScore));
                }
                if (GlobalState.GameModel.LocalPlayer.CurrentHand.LetItRide)
                {
                    // RoundScore is added only to the value shown in this entry; finalScore itself
                    // is not changed.
                    GlobalState.GameModel.LocalPlayer.HandActions.Add(new ActionDescription("BET ON 16+ (+ " + GlobalState.GameModel.LocalPlayer.ScoreCtx.Score.RoundScore + ")", finalScore + GlobalState.GameModel.LocalPlayer.ScoreCtx.Score.RoundScore));
                }
            }
            else
            {
                GlobalState.GameModel.LocalPlayer.HandActions.Add(new ActionDescription("BUST", 0));
            }
        }

        /// <summary>
        /// Scores the current hand, then advances. Any hand after index 0 adds to TotalSplits.
        /// ReportGameEndActions must run before CalculateScoreAndUpdateContext so the report reads
        /// the streak before this hand. A busted doubled hand starts the double-down cooldown.
        /// </summary>
        public virtual void HandComplete()
        {
            if (GlobalState.GameModel.LocalPlayer.CurrentHand != null)
            {
                if (GlobalState.GameModel.LocalPlayer.Hands.IndexOf(GlobalState.GameModel.LocalPlayer.CurrentHand) != 0)
                {
                    GlobalState.GameModel.LocalPlayer.ScoreCtx.Score.TotalSplits++;
                }
                ReportGameEndActions();
                GlobalState.GameModel.LocalPlayer.CurrentHand.CalculateScoreAndUpdateContext(GlobalState.GameModel.LocalPlayer.ScoreCtx);
                if (GlobalState.GameModel.LocalPlayer.CurrentHand.StandardBlackjackTotal > 21 && GlobalState.GameModel.LocalPlayer.CurrentHand.DoubledDown)
                {
                    GlobalState.GameModel.DoubleDownBustCooldownTime = DateTime.UtcNow + Constants.Values.DoubleDownBustCooldownTime;
                }
            }
            if (GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.HandOver || GlobalState.GameModel.GamePhase == GameSession.GamePhaseValue.PlayingHand)
            {
                // If this is the last hand, the phase becomes HandOver and Tick ends the round
                // later. Otherwise the next split hand becomes current and the dealer is asked to
                // deal it.
                int currentHandIndex = GlobalState.GameModel.LocalPlayer.Hands.IndexOf(GlobalState.GameModel.LocalPlayer.CurrentHand);
                if (currentHandIndex == GlobalState.GameModel.LocalPlayer.Hands.Count - 1)
                {
                    GlobalState.GameModel.GamePhase = GameSession.GamePhaseValue.HandOver;
                    // pending events are handled by the timer
                }
                else
                {
                    GlobalState.GameModel.LocalPlayer.CurrentHand = GlobalState.GameModel.LocalPlayer.Hands[currentHandIndex + 1];
                    dealer.NextSplitHand(new IDealer.NextSplitHandComplete(NextSplitHandComplete));
                }
            }
        }

        /// <summary>
        /// Starts a fresh breakdown for the split hand and recomputes its total and menu flags.
        /// </summary>
        private void NextSplitHandComplete()
        {
            GlobalState.GameModel.LocalPlayer.HandActions.Clear();
            GlobalState.GameModel.LocalPlayer.HandActions.Add(new ActionDescription("SPLIT HAND", CurrentHandScoreWithHitsAndNoBonuses()));
            UpdateGameState();
        }

        /// <summary>
        /// Stores only the exception, in a new GameSessionError; StartGame clears it.
        /// </summary>
        private void ErrorHandler(Exception Error, HttpStatusCode status)
        {
            GlobalState.GameModel.Error = new GameSessionError();
            GlobalState.GameModel.Error.e = Error;
        }

        /// <summary>
        /// Resets the breakdown and score context. PendingGameStart keeps Tick idle until the
        /// dealer calls StartGameComplete, and RoundEndHandler is registered so the dealer can also
        /// end the round.
        /// </summary>
        public void StartGame()
        {
            GlobalState.GameModel.Error = null; 
            GlobalState.GameModel.LocalPlayer.HandActions.Clear();
            GlobalState.GameModel.LocalPlayer.ScoreCtx = new RoundScoreContext();
            GlobalState.GameModel.GamePhase = GameSession.GamePhaseValue.PendingGameStart;
            dealer.StartGame(new IDealer.StartGameComplete(StartGameComplete), new IDealer.ErrorHandler(ErrorHandler), new IDealer.RoundEndedHandler(RoundEndHandler));
        }

        private void StartGameComplete()
        {
            NewHand(false);
        }

        /// <summary>
        /// Replaces all hands with one empty hand; its cards arrive in NewHandComplete, and
        /// LetItRide is passed through the dealer and back.
        /// </summary>
        public void NewHand(bool LetItRide)
        {
            GlobalState.GameModel.LocalPlayer.HandActions.Clear();
            GlobalState.GameModel.LocalPlayer.Hands.Clear();
            Hand newHand = new Hand();
            newHand.Result = Hand.HandResult.None;
            GlobalState.GameModel.LocalPlayer.Hands.Add(newHand);
            GlobalState.GameModel.LocalPlayer.CurrentHand = GlobalState.GameModel.LocalPlayer.Hands[0];
            dealer.NewHand(new IDealer.NewHandComplete(NewHandComplete), LetItRide);
        }

        /// <summary>
        /// Uses the first two dealt cards. The phase is set to PlayingHand before UpdateGameState
        /// so the bust check and menu flags apply.
        /// </summary>
        private void NewHandComplete(List<Card> cards, bool LetItRide)
        {
            GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Add(cards[0]);
            GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Add(cards[1]);
            GlobalState.GameModel.LocalPlayer.CurrentHand.LetItRide = LetItRide;
            GlobalState.GameModel.LocalPlayer.HandActions.Add(new ActionDescription("STARTING HAND", CurrentHandScoreWithHitsAndNoBonuses()));
            GlobalState.GameModel.GamePhase = GameSession.GamePhaseValue.PlayingHand;
            UpdateGameState();
        }

        public void Hit()
        {
            // Repeats the menu's phase and card-cap checks, so a stale button press does nothing.
            if (GlobalState.GameModel.GamePhase != GameSession.GamePhaseValue.PlayingHand || GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Count >= Constants.Values.MaxCardsPerHand) return;
            dealer.Hit(new IDealer.HitComplete(HitComplete));
        }

        /// <summary>
        /// Raw total plus hit bonus, with no streak, 21 or double-down adjustments.
        /// </summary>
        private int CurrentHandScoreWithHitsAndNoBonuses()
        {
            int score = GlobalState.GameModel.LocalPlayer.CurrentHand.CalculateStandardBlackjackTotal();
            score += Hand.HitBonus(GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Count);
            return score;
        }

        private void HitComplete(Card card)
        {
            GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Add(card);
            ReportHitAction();
            UpdateGameState();
        }

        public void Stand()
        {
            if (GlobalState.GameModel.GamePhase != GameSession.GamePhaseValue.PlayingHand) return;
            GlobalState.GameModel.LocalPlayer.CurrentHand.Result = Hand.HandResult.Stood;
            HandComplete();
        }

        public void DoubleDown()
        {
            if (GlobalState.GameModel.GamePhase != GameSession.GamePhaseValue.PlayingHand) return;
            if (GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Count > 2 || GlobalState.GameModel.LocalPlayer.CurrentHand.DoubledDown) return;
            if (!GlobalState.GameModel.DoubleDownAvailable) return;
            dealer.DoubleDown(new IDealer.DoubleDownComplete(DoubleDownComplete));
        }

        /// <summary>
        /// doubledHand is captured first because a bust inside UpdateGameState runs HandComplete,
        /// which can move CurrentHand to another hand. If the hand did not bust, it is marked Stood
        /// and completed, and the second UpdateGameState refreshes flags for whichever hand is
        /// current next.
        /// </summary>
        private void DoubleDownComplete(Card card)
        {
            Hand doubledHand = GlobalState.GameModel.LocalPlayer.CurrentHand;
            GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Add(card);
            ReportHitAction();
            GlobalState.GameModel.LocalPlayer.CurrentHand.DoubledDown = true;
            UpdateGameState();
            if (doubledHand.Result == Hand.HandResult.None)
            {
                GlobalState.GameModel.LocalPlayer.CurrentHand.Result = Hand.HandResult.Stood;
                HandComplete();
                UpdateGameState();
            }
        }
        
        public void Split()
        {
            // Checks phase, hand cap and double-down state; the matching-face check is done only
            // in UpdateAvailableMenuOptions.
            if (GlobalState.GameModel.GamePhase != GameSession.GamePhaseValue.PlayingHand || GlobalState.GameModel.LocalPlayer.Hands.Count >= Constants.Values.MaxSplitHands || GlobalState.GameModel.LocalPlayer.CurrentHand.DoubledDown) return;
            dealer.Split(new IDealer.SplitComplete(SplitComplete));
        }

        /// <summary>
        /// Trace: current [A, A] with dealt cards [X, Y] becomes current [A, X] and a new last hand
        /// [A, Y], which is played after the current one.
        /// </summary>
        private void SplitComplete(List<Card> cards)
        {
            Hand newHand = new Hand();
            newHand.Result = Hand.HandResult.None;
            Card splitCard = GlobalState.GameModel.LocalPlayer.CurrentHand.Cards[1];
            newHand.Cards.Add(splitCard);
            GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Remove(splitCard);
            GlobalState.GameModel.LocalPlayer.CurrentHand.Cards.Add(cards[0]);
            newHand.Cards.Add(cards[1]);
            GlobalState.GameModel.LocalPlayer.Hands.Add(newHand);
            GlobalState.GameModel.LocalPlayer.HandActions.Clear();
            GlobalState.GameModel.LocalPlayer.HandActions.Add(new ActionDescription("SPLIT HAND", CurrentHandScoreWithHitsAndNoBonuses()));
            UpdateGameState();
        }
    }
}
