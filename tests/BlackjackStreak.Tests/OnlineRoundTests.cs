/*
 * Plays whole online rounds through the client's controller and model against the separately run
 * service, with the controller ticked on a UiThread so the service's answers arrive on one thread.
 * Each test first signs in and creates an online game with SignInAndCreateGame. It then makes the
 * UiThread the current synchronization context and starts the game, and Dispose puts the test's
 * own context back. Run is the shared driver: it ticks, compares what the screen shows with the
 * previous tick, and only then lets the test's move act. The tests cover a full scored round, the
 * controller's refusals and phase changes, and an error from a path the service does not serve.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BlackjackStreakClient;
using BlackjackStreakClient.Platform;
using BlackjackStreakClient.ServiceEndpoints;
using BlackjackStreakGame.Datatypes;
using OnlineGame;
using Xunit;

namespace BlackjackStreak.Tests
{
    /// <summary>
    /// Rounds played through GlobalStateController, GameSessionController and OnlineDealer against the service
    /// stand-in, with the service's answers run on one thread as the phone's UI thread runs them.
    /// </summary>
    [Collection("service")]
    public class OnlineRoundTests : IDisposable
    {
        private readonly ServiceFixture service;
        /// <summary>
        /// Captured when the test is constructed so Dispose can restore it, because StartPlaying
        /// and the error test replace the current context with ui.
        /// </summary>
        private readonly SynchronizationContext testContext = SynchronizationContext.Current;
        private readonly UiThread ui = new UiThread(TimeSpan.FromMilliseconds(30));
        private GameSession model;
        private GameSessionController controller;

        public OnlineRoundTests(ServiceFixture service)
        {
            this.service = service;
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(testContext);
        }

        private void SignInAndCreateGame(string nickname)
        {
            // The awaits run on the thread pool, which has no synchronization context to post back
            // to, so blocking with Wait here does not wait on the test thread. The steps are
            // ordered: sign in, claim the nickname, then read MeEndpoint so OnlinePlayerInfo
            // carries the PlayerID the first test looks for in the high scores.
            Task.Run(async () =>
            {
                await service.SignInAs(nickname);
                await ServiceFixture.Request(new UpdatePlayerAccountInfo(), nickname);
                GlobalState.OnlinePlayerInfo = await ServiceFixture.Request(new MeEndpoint());
            }).Wait();

            // CreateNewGame fills GlobalState.GameModel and GlobalState.Controller, which are
            // copied into the fields that every test and Run use.
            GlobalStateController.CreateNewGame(GlobalState.GameTypeEnum.OnlineScores);
            model = GlobalState.GameModel;
            controller = GlobalState.Controller;
        }

        /// <summary>
        /// Ticks the controller until done() holds; the player makes a move once a screen has been seen for a
        /// whole tick, as a person reacts (the service takes quicker moves for cheating).
        /// </summary>
        private void Run(Action move, Func<bool> done, string what)
        {
            // The first tick can never match, because seenCards starts at -1 and a real count is
            // at least 0, so no move is made before one screen has been seen.
            GameSession.GamePhaseValue seenPhase = model.GamePhase;
            Hand seenHand = null;
            int seenCards = -1;
            // ui.Run is given 45 seconds; a false result fails the test with the message what.
            Assert.True(ui.Run(delegate
            {
                controller.Tick();
                Hand hand = model.LocalPlayer.CurrentHand;
                int cards = hand == null ? 0 : hand.Cards.Count;
                // A move fires only when the phase, the current hand object and its card count are
                // all unchanged since the last tick. For example, after a Hit adds a third card
                // the count differs, so the next move waits one more tick.
                if (model.GamePhase == seenPhase && hand == seenHand && cards == seenCards)
                    move();
                seenPhase = model.GamePhase;
                seenHand = hand;
                seenCards = cards;
            }, done, TimeSpan.FromSeconds(45)), what);
        }

        private void StartPlaying(double secondsLeft)
        {
            // Set before StartGame so the service answers that StartGame sets off are posted to ui
            // and handled in the ticks of Run.
            SynchronizationContext.SetSynchronizationContext(ui);
            controller.StartGame();
            // Requiring more than secondsLeft to remain means that StartPlaying(7) lets a round
            // with 7 seconds or fewer left go by and waits for the next one, which leaves time for
            // the test's moves.
            Run(() => { }, () => model.GamePhase == GameSession.GamePhaseValue.PlayingHand
                && model.RoundEnd - GlobalState.Time.UtcNow > TimeSpan.FromSeconds(secondsLeft), "no round started");
        }

        [Fact]
        public void ARoundIsPlayedScoredListedAndFollowedByTheNext()
        {
            SignInAndCreateGame("Rounder");
            StartPlaying(7);

            // Each flag records that one action has been used at least once; the play is done when
            // all five are set and a hand is over.
            bool hit = false, stood = false, doubled = false, rode = false, split = false;
            Func<bool> allDone = () => hit && stood && doubled && rode && split;
            Run(delegate
            {
                if (model.GamePhase == GameSession.GamePhaseValue.PlayingHand)
                {
                    // The priority is split, double down, hit, then stand. Each of the first three
                    // is used only once, so later hands fall through to Stand.
                    if (model.SplitAvailable && !split) { split = true; controller.Split(); }
                    else if (model.DoubleDownAvailable && !doubled) { doubled = true; controller.DoubleDown(); }
                    else if (model.HitAvailable && !hit) { hit = true; controller.Hit(); }
                    else { stood = true; controller.Stand(); }
                }
                else if (model.GamePhase == GameSession.GamePhaseValue.HandOver && !allDone() && model.DoubleDownBustCooldownTime < DateTime.UtcNow)
                {
                    // A new hand is dealt only after the model's DoubleDownBustCooldownTime has
                    // passed and while some action is still unused, so the done condition can hold
                    // in HandOver. Only the first deal passes true, and it is also the deal that
                    // sets rode.
                    controller.NewHand(!rode);
                    rode = true;
                }
            }, () => allDone() && model.GamePhase == GameSession.GamePhaseValue.HandOver, "the hands were not played");

            // Once the round ends, the model reaches WaitingForNextGame when the round's scores
            // have arrived.
            Run(() => { }, () => model.GamePhase == GameSession.GamePhaseValue.WaitingForNextGame, "the round's scores did not arrive");

            OfflineHighScoreListEntry personalBest = model.LocalPlayer.LastHighScore;
            // Assert.Single with a predicate requires exactly one kept entry for this player's ID,
            // and its fields must equal the local personal best.
            OnlineHighScoreListEntry kept = Assert.Single(GlobalState.OnlineHighScores, s => s.PlayerID == GlobalState.OnlinePlayerInfo.PlayerID);
            Assert.Equal(personalBest.Score, kept.Score);
            Assert.Equal(personalBest.TotalHandsPlayed, kept.TotalHandsPlayed);
            Assert.Equal(personalBest.Longest16PlusStreak, kept.Longest16PlusStreak);
            Assert.Equal(personalBest.LetItRideTimes, kept.LetItRideTimes);
            Assert.Equal("Rounder", kept.Nickname);
            Assert.Contains(GlobalState.OnlineTopScores.Top5Today, s => s.PlayerID == kept.PlayerID);
            // The same entry, compared with ==, must also be in the local high-score store.
            Assert.Contains(LocalHighScoreStore.HighScores, s => s == personalBest);

            DateTime roundEnd = model.RoundEnd;
            // The next round is recognised by a RoundEnd later than the finished round's one.
            Run(() => { }, () => model.GamePhase == GameSession.GamePhaseValue.PlayingHand && model.RoundEnd > roundEnd, "the next round did not start");
        }

        [Fact]
        public void TheControllersRulesHoldThroughTheDealer()
        {
            SignInAndCreateGame("Ruler");
            StartPlaying(4);

            // hit until a hand busts; a double down after a hit is refused
            Run(delegate
            {
                // Read before the phase check because the HandOver branch also needs the hand's
                // result.
                Hand hand = model.LocalPlayer.CurrentHand;
                if (model.GamePhase == GameSession.GamePhaseValue.PlayingHand)
                {
                    // Three or more cards means the hand has been hit, so DoubleDown must leave
                    // DoubledDown false.
                    if (hand.Cards.Count >= 3)
                    {
                        controller.DoubleDown();
                        Assert.False(hand.DoubledDown);
                    }
                    if (model.HitAvailable) controller.Hit();
                    else controller.Stand();
                }
                else if (model.GamePhase == GameSession.GamePhaseValue.HandOver && hand.Result != Hand.HandResult.Bust)
                {
                    // A new hand is dealt only when the last one did not bust, so the loop stops
                    // in HandOver on a busted hand.
                    controller.NewHand(false);
                }
            }, () => model.GamePhase == GameSession.GamePhaseValue.HandOver && model.LocalPlayer.CurrentHand.Result == Hand.HandResult.Bust, "no hand bust");
            Assert.Equal("BUST", model.LocalPlayer.HandActions.Last().ActionText);

            // the hand is over: no split, no hit
            int cards = model.LocalPlayer.CurrentHand.Cards.Count;
            // Once the hand is over, Split and Hit must change neither the number of hands nor the
            // card count.
            controller.Split();
            controller.Hit();
            Assert.Single(model.LocalPlayer.Hands);
            Assert.Equal(cards, model.LocalPlayer.CurrentHand.Cards.Count);

            // a double down that busts the first of two split hands leaves the second one to play
            foreach (Deck deck in model.Cards.Decks)
                deck.Cards = Enumerable.Repeat(new Card(Card.SuitValue.Spades, Card.FaceValue.Eight), 52).ToList();
            // Every deck now holds 52 eights of spades, so the deal is a pair that can be split.
            // After the split the first hand holds 8 and 8, and the doubled-down 8 brings it to
            // 24, which is a bust.
            controller.NewHand(false);
            controller.Split();
            controller.DoubleDown();
            Assert.Equal(Hand.HandResult.Bust, model.LocalPlayer.Hands[0].Result);
            Assert.Same(model.LocalPlayer.Hands[1], model.LocalPlayer.CurrentHand);
            Assert.Equal(Hand.HandResult.None, model.LocalPlayer.CurrentHand.Result);
            Assert.Equal(GameSession.GamePhaseValue.PlayingHand, model.GamePhase);
            // Standing on the second hand ends the hands, so the next step starts from HandOver.
            controller.Stand();

            // a deal asked for after the round's end is not dealt
            model.RoundEnd = GlobalState.Time.UtcNow.AddSeconds(-1);
            controller.NewHand(false);
            Assert.Empty(model.LocalPlayer.CurrentHand.Cards);
            Assert.Equal(GameSession.GamePhaseValue.CalculatingScores, model.GamePhase);

            // the scores asked for, then the next round started before they arrive: it is not sent back to waiting
            model.RoundEnd = GlobalState.Time.UtcNow - Constants.Values.TimeBetweenRounds - Constants.Values.StatsCalculationTime;
            controller.Tick();
            controller.Tick();
            Assert.Equal(GameSession.GamePhaseValue.PendingGameStart, model.GamePhase);
            // Cleared so that the arrival of the answer can be seen. After it arrives, the phase
            // must not have been pushed back to WaitingForNextGame.
            GlobalState.OnlineTopScores = null;
            Run(() => { }, () => GlobalState.OnlineTopScores != null, "the scores did not arrive");
            Assert.NotEqual(GameSession.GamePhaseValue.WaitingForNextGame, model.GamePhase);
        }

        [Fact]
        public void AServiceErrorReachesTheGameModel()
        {
            SignInAndCreateGame("Unlucky");
            // Set before StartGame so the failed request's error is handled in the ticks of Run.
            SynchronizationContext.SetSynchronizationContext(ui);
            string baseURI = ServiceClient.BaseURI;
            // Appending "offline/" sends every request to paths the service answers with NotFound,
            // as the last assert checks.
            ServiceClient.BaseURI = baseURI + "offline/";
            // ServiceClient.BaseURI is static and shared with the collection's other tests, so
            // finally restores it even when Run's assert fails.
            try
            {
                controller.StartGame();
                Run(() => { }, () => model.Error != null, "no error reached the game model");
            }
            finally
            {
                ServiceClient.BaseURI = baseURI;
            }
            // model.Error.e holds the exception itself, here a WebException whose response carries
            // the HTTP status.
            WebException error = Assert.IsType<WebException>(model.Error.e);
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)error.Response).StatusCode);
        }
    }
}
