/*
 * Plays a timed online round against the service. StartGame asks for the game state; if that round
 * has already ended, a one-shot timer asks again at the next round's start. Otherwise it fetches
 * the round's shoe into GlobalState.GameModel and calls the start callback. Each deal then walks a
 * deck and card position through that shoe, and every action is appended to a list with the
 * position and hand size it was taken at. EndGame sends that list to the service, and
 * GetOnlineScores fetches this game's scores and the top lists side by side; any failed request
 * goes to the error handler.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

using BlackjackStreakClient.Platform;
using BlackjackStreakClient.ServiceEndpoints;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient
{
    /// <summary>
    /// Deals the round's shared shoe that the service hands out, and records each action so that the service
    /// can check and score the round (Scoring.ScoreActionList).
    /// </summary>
    public class OnlineDealer : IDealer
    {
        /// <summary>
        /// Handlers given to StartGame, kept for the asynchronous service answers and for
        /// RoundEnded.
        /// </summary>
        private IDealer.StartGameComplete startGameCallback;
        private IDealer.ErrorHandler errorCallback;
        private IDealer.RoundEndedHandler roundEndedCallback;

        /// <summary>
        /// Kept from the last game state answer: EndTime bounds the round and GameID names the game
        /// whose scores GetOnlineScores fetches.
        /// </summary>
        private GameStateInfo gameState;
        /// <summary>
        /// Replaced when a new shoe arrives; EndGame sends this same list instance.
        /// </summary>
        private List<GameAction> actions = new List<GameAction>();

        /// <summary>
        /// The deck and card index of the next card to deal
        /// </summary>
        private int deckIndex;
        private int cardIndex;

        /// <summary>
        /// The number of cards in the current hand
        /// </summary>
        private int cardCount;

        /// <summary>
        /// Held in a field so the one-shot timer stays referenced until it fires.
        /// </summary>
        private Timer nextRoundTimer;
        /// <summary>
        /// Captured in StartGame so the timer's thread-pool callback can hand the next request back
        /// to the caller's thread; null when StartGame ran on a thread without a context, in which
        /// case the timer thread makes the request itself.
        /// </summary>
        private SynchronizationContext context;

        /// <summary>
        /// Filled by GetOnlineScores's two requests; whichever answer arrives second triggers the
        /// callback.
        /// </summary>
        private PastGameSummary gameSummary;
        private TopScoresSummary topScores;

        public override void StartGame(IDealer.StartGameComplete callback, IDealer.ErrorHandler errorCallback, IDealer.RoundEndedHandler roundEndedCallback)
        {
            this.startGameCallback = callback;
            this.errorCallback = errorCallback;
            this.roundEndedCallback = roundEndedCallback;
            this.context = SynchronizationContext.Current;
            RequestGameState();
        }

        private void RequestGameState()
        {
            GameStateInfoEndpoint endpoint = new GameStateInfoEndpoint();
            endpoint.RequestComplete += new ServiceEndpoint<GameStateInfo>.RequestCompleteEvent(GameStateComplete);
            endpoint.Error += new ServiceEndpoint<GameStateInfo>.RequestFailedEvent(EndpointError);
            endpoint.Start(null);
        }

        private void GameStateComplete(GameStateInfo Result, object context)
        {
            if (Result == null) return;
            gameState = Result;
            // Replaced before any dealing, since MoveToNewHand reads NewDeckCardIndex from it.
            Constants.Values = Result.Constants;

            if (Result.EndTime <= GlobalState.Time.UtcNow)
            {
                // the round is over: ask again when the next one starts
                TimeSpan untilNextRound = Result.NextRoundStartTime - GlobalState.Time.UtcNow;
                // Math.Max turns a next-round start that has already passed into an immediate
                // fire, because Timer rejects a negative due time other than -1; a start 1.5 s ago
                // gives a due time of 0. Timeout.Infinite as the period makes it fire once.
                nextRoundTimer = new Timer(NextRoundTimer_Tick, null, (int)Math.Max(0, untilNextRound.TotalMilliseconds), Timeout.Infinite);
                return;
            }

            CurrentGameParametersEndpoint endpoint = new CurrentGameParametersEndpoint();
            endpoint.RequestComplete += new ServiceEndpoint<CurrentGameParameters>.RequestCompleteEvent(GameParametersComplete);
            endpoint.Error += new ServiceEndpoint<CurrentGameParameters>.RequestFailedEvent(EndpointError);
            endpoint.Start(null);
        }

        private void NextRoundTimer_Tick(object state)
        {
            if (this.context != null)
                this.context.Post(delegate { RequestGameState(); }, null);
            else
                RequestGameState();
        }

        private void GameParametersComplete(CurrentGameParameters Result, object context)
        {
            if (Result == null) return;
            // The shoe is only fetched for a round still running; the round end comes from the
            // saved game state.
            GlobalState.GameModel.Cards = Result.Shoe;
            GlobalState.GameModel.RoundEnd = gameState.EndTime;

            // A fresh list and a position at the start of the shoe, so actions from an earlier
            // round are not sent with this one.
            actions = new List<GameAction>();
            deckIndex = 0;
            cardIndex = 0;
            startGameCallback();
        }

        private void EndpointError(HttpStatusCode Status, Exception Error)
        {
            // Passes the error first and the status second, the order the dealer's error handler
            // takes.
            errorCallback(Error, Status);
        }

        /// <summary>
        /// A deal after the round's end is not dealt: the round-ended handler is called instead.
        /// </summary>
        private bool RoundEnded()
        {
            // Uses GlobalState.Time, the same clock GameStateComplete checks the round end
            // against.
            if (GlobalState.GameModel.RoundEnd <= GlobalState.Time.UtcNow)
            {
                roundEndedCallback();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deals the next cards, going on at card 0 of the next deck where this deck has fewer left.
        /// </summary>
        private List<Card> Deal(int count)
        {
            // Example: at cardIndex 51, Deal(2) gives 53 > 52, so the cards come from positions 0
            // and 1 of the next deck and cardIndex ends at 2; the old deck's last card is never
            // dealt.
            if (cardIndex + count > 52)
            {
                deckIndex++;
                cardIndex = 0;
            }
            List<Card> cards = GlobalState.GameModel.Cards.Decks[deckIndex].Cards.GetRange(cardIndex, count);
            cardIndex += count;
            return cards;
        }

        /// <summary>
        /// A new hand starts at card 0 of the next deck once this deck has dealt NewDeckCardIndex cards.
        /// </summary>
        private void MoveToNewHand()
        {
            // With NewDeckCardIndex at, say, 30, a hand starting after 30 cards of this deck moves
            // to card 0 of the next deck, while one starting after 29 stays in this deck.
            if (cardIndex >= Constants.Values.NewDeckCardIndex)
            {
                deckIndex++;
                cardIndex = 0;
            }
        }

        private void Record(GameAction.ActionType action, int dealtCount)
        {
            // cardIndex - dealtCount is where the dealt cards began: after Deal(2) moves cardIndex
            // from 10 to 12, the action records 10, and a zero-card action records the current
            // position. cardCount is the hand's size after the action.
            actions.Add(new GameAction(action, deckIndex, cardIndex - dealtCount, cardCount, GlobalState.Time.UtcNow));
        }

        public override void NewHand(IDealer.NewHandComplete callback, bool LetItRide)
        {
            if (RoundEnded()) return;
            MoveToNewHand();
            List<Card> cards = Deal(2);
            // Resets the hand size that Hit and DoubleDown then grow by one each.
            cardCount = 2;
            Record(GameAction.ActionType.NewHand, 2);
            if (LetItRide)
            {
                // Recorded right after NewHand with no cards, so it carries the same position.
                Record(GameAction.ActionType.LetItRide, 0);
            }
            callback(cards, LetItRide);
        }

        /// <summary>
        /// Deals one more card to the current hand, for a hit or a double down.
        /// </summary>
        private Card DealToHand(GameAction.ActionType action)
        {
            Card card = Deal(1)[0];
            cardCount++;
            Record(action, 1);
            return card;
        }

        public override void Hit(IDealer.HitComplete callback)
        {
            if (RoundEnded()) return;
            callback(DealToHand(GameAction.ActionType.Hit));
        }

        public override void DoubleDown(IDealer.DoubleDownComplete callback)
        {
            if (RoundEnded()) return;
            callback(DealToHand(GameAction.ActionType.DoubleDown));
        }

        public override void Split(IDealer.SplitComplete callback)
        {
            if (RoundEnded()) return;
            List<Card> cards = Deal(2);
            // The two new cards start a fresh hand of two, so the size goes back to 2.
            cardCount = 2;
            Record(GameAction.ActionType.Split, 2);
            callback(cards);
        }

        public override void NextSplitHand(IDealer.NextSplitHandComplete callback)
        {
            // Deals nothing; it only marks the switch to the next split hand, whose size is again
            // 2.
            cardCount = 2;
            Record(GameAction.ActionType.NextSplitHand, 0);
            callback();
        }

        public override void EndGame(IDealer.EndGameComplete callback, bool CompletedFinalHand, List<Hand> DebugHands = null)
        {
            if (CompletedFinalHand)
            {
                // the service scores a hand when the next one starts
                MoveToNewHand();
                cardCount = 2;
                // A zero-card NewHand at the position the next hand would begin, after
                // MoveToNewHand's possible deck change.
                Record(GameAction.ActionType.NewHand, 0);
            }

            ResultsInfo results = new ResultsInfo();
            // ServiceClient.ClientVersion is set by GlobalStateController.Initialize, which must
            // have run before this.
            results.ClientVersion = ServiceClient.ClientVersion.ToString();
            results.Actions = actions;
            // City and Country can still be null if the position lookup has not answered.
            if (GlobalState.ShareLocation)
            {
                results.City = Location.City;
                results.CountryTerritory = Location.Country;
            }

            SubmitResultsEndpoint endpoint = new SubmitResultsEndpoint();
            // On success the returned game state is ignored and only the caller's callback runs;
            // failures go to EndpointError instead.
            endpoint.RequestComplete += delegate(GameStateInfo Result, object context) { callback(); };
            endpoint.Error += new ServiceEndpoint<GameStateInfo>.RequestFailedEvent(EndpointError);
            endpoint.Start<ResultsInfo>(null, null, results);
        }

        public override void GetOnlineScores(IDealer.GetOnlineScoresComplete callback)
        {
            // Cleared first so answers from an earlier call cannot satisfy the both-present check.
            gameSummary = null;
            topScores = null;

            GetScoresForGameEndpoint scores = new GetScoresForGameEndpoint();
            scores.RequestComplete += delegate(PastGameSummary Result, object context)
            {
                gameSummary = Result;
                // The callback needs both answers non-null; each handler checks both, so it runs
                // once, from whichever answer lands second.
                if (gameSummary != null && topScores != null) callback(gameSummary.Scores, topScores);
            };
            scores.Error += new ServiceEndpoint<PastGameSummary>.RequestFailedEvent(EndpointError);
            // Uses the GameID of the last game state, so StartGame must have received one first.
            scores.Start(null, gameState.GameID.ToString());

            GetTopScoresSummaryEndpoint top = new GetTopScoresSummaryEndpoint();
            top.RequestComplete += delegate(TopScoresSummary Result, object context)
            {
                topScores = Result;
                if (gameSummary != null && topScores != null) callback(gameSummary.Scores, topScores);
            };
            top.Error += new ServiceEndpoint<TopScoresSummary>.RequestFailedEvent(EndpointError);
            top.Start(null);
        }
    }
}
