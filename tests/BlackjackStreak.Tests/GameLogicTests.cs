/*
 * Tests of the client's shared game logic: hand totals and scores, let-it-ride, the card shoe, and
 * how Scoring.ScoreActionList accepts or refuses an action list replayed against a shoe. The
 * helpers build fixed inputs. HandOf makes hands from faces, ShoeStartingWith makes a two-deck
 * shoe whose first cards are known, and A makes actions timed in seconds after T0. The scoring
 * tests compare ScoreActionList with the same hands scored one by one through
 * CalculateScoreAndUpdateContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BlackjackStreakGame.Common;
using BlackjackStreakGame.Datatypes;
using Xunit;

namespace BlackjackStreak.Tests
{
    public class GameLogicTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this resets the static Constants.Values
        /// before every fact and every theory row, whatever an earlier test set.
        /// </summary>
        public GameLogicTests()
        {
            // the rules as the service has them (a round's dealer takes the service's Constants)
            Constants.Values = new Constants();
        }

        private static Card C(Card.FaceValue face)
        {
            return new Card(Card.SuitValue.Spades, face);
        }

        private static Hand HandOf(params Card.FaceValue[] faces)
        {
            Hand h = new Hand();
            h.Cards.AddRange(faces.Select(C));
            return h;
        }

        /// <summary>A shoe of two decks whose first deck starts with the given faces.</summary>
        private static CardShoe ShoeStartingWith(params Card.FaceValue[] faces)
        {
            // The first deck starts with the given faces and both decks are filled to 52 with
            // Twos. For example, 12 faces give 12 known cards, then 40 Twos, then a second deck of
            // 52 Twos.
            CardShoe shoe = new CardShoe();
            for (int d = 0; d < 2; d++)
            {
                Deck deck = new Deck();
                deck.Cards.AddRange((d == 0 ? faces : new Card.FaceValue[0]).Select(C));
                while (deck.Cards.Count < 52)
                    deck.Cards.Add(C(Card.FaceValue.Two));
                shoe.Decks.Add(deck);
            }
            return shoe;
        }

        private static readonly DateTime T0 = new DateTime(2012, 2, 8, 21, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// In the lists below, card is the shoe position of the next card to deal when the action
        /// happens, and count is how many cards the current hand holds after it. For example,
        /// NewHand at 0 with 2 takes cards 0 and 1, and the Hit at 4 with 3 takes card 4.
        /// </summary>
        private static GameAction A(GameAction.ActionType type, int card, int count, int seconds)
        {
            return new GameAction(type, 0, card, count, T0.AddSeconds(seconds));
        }

        [Fact]
        public void HandTotalsCountAcesAsElevenUnlessThatBusts()
        {
            int soft;
            // Ace and Six count 11 + 6 with the ace soft (1). Adding a King would make 27, so the
            // ace drops to 1 for 1 + 6 + 10 = 17, hard. Ace, Ace, Nine is 11 + 1 + 9 = 21, still
            // soft.
            Assert.Equal(17, HandOf(Card.FaceValue.Ace, Card.FaceValue.Six).CalculateStandardBlackjackTotal(out soft));
            Assert.Equal(1, soft);
            Assert.Equal(17, HandOf(Card.FaceValue.Ace, Card.FaceValue.Six, Card.FaceValue.King).CalculateStandardBlackjackTotal(out soft));
            Assert.Equal(0, soft);
            Assert.Equal(21, HandOf(Card.FaceValue.Ace, Card.FaceValue.Ace, Card.FaceValue.Nine).CalculateStandardBlackjackTotal(out soft));
            Assert.Equal(1, soft);
        }

        [Fact]
        public void HandScoresHitBonusStreakBonus21BonusAndDoubleDown()
        {
            // The bonus is for the number of cards in the hand: two cards earn 0, three earn 5,
            // four earn 50 and five earn 500.
            Assert.Equal(new[] { 0, 5, 50, 500 }, new[] { 2, 3, 4, 5 }.Select(Hand.HitBonus));

            RoundScoreContext ctx = new RoundScoreContext();
            Assert.Equal(17, HandOf(Card.FaceValue.Ten, Card.FaceValue.Seven).CalculateScoreAndUpdateContext(ctx));
            Assert.Equal(17 + 5, HandOf(Card.FaceValue.Ten, Card.FaceValue.Four, Card.FaceValue.Three).CalculateScoreAndUpdateContext(ctx));
            // the third 16+ hand in a row earns the streak bonus, 3 x 200
            Assert.Equal(18 + 600, HandOf(Card.FaceValue.Ten, Card.FaceValue.Eight).CalculateScoreAndUpdateContext(ctx));
            Assert.Equal(3, ctx.Score.Longest16PlusStreak);
            // The 10-4-3 hand is the only one with a hit, so the highest hit is 1. The round score
            // is 17 + 22 + 618 = 657.
            Assert.Equal(1, ctx.Score.HighestHit);
            Assert.Equal(17 + 22 + 618, ctx.Score.RoundScore);

            // a hand under 16 ends the streak
            Assert.Equal(12, HandOf(Card.FaceValue.Ten, Card.FaceValue.Two).CalculateScoreAndUpdateContext(ctx));
            Assert.Equal(0, ctx.Over16Streak);

            // blackjack: (11 + 10) x 1.5
            Assert.Equal(31, HandOf(Card.FaceValue.Ace, Card.FaceValue.King).CalculateScoreReadOnly(new RoundScoreContext()));

            // double down to 21: (21 + 5) x 1.5 x 2
            Hand doubled = HandOf(Card.FaceValue.Five, Card.FaceValue.Six, Card.FaceValue.Ten);
            doubled.DoubledDown = true;
            // The three-card 21 earns the hit bonus of 5 as well as the 1.5 factor, so 26 × 1.5 ×
            // 2 = 78.
            Assert.Equal(78, doubled.CalculateScoreReadOnly(new RoundScoreContext()));
        }

        [Fact]
        public void LetItRideCarriesTheRoundScoreOnAWinAndLosesItOnABust()
        {
            RoundScoreContext ctx = new RoundScoreContext();
            ctx.Score.RoundScore = 100;
            Hand won = HandOf(Card.FaceValue.Ten, Card.FaceValue.Eight);
            won.LetItRide = true;
            // The won 18 scores its own 18 plus the 100 it carried, so 118, and the round score
            // becomes 100 + 118 = 218. That whole 218 is recorded as the highest wager.
            Assert.Equal(118, won.CalculateScoreAndUpdateContext(ctx));
            Assert.Equal(218, ctx.Score.RoundScore);
            Assert.Equal(1, ctx.Score.LetItRideTimes);
            Assert.Equal(218, ctx.Score.HighestLetItRideWager);

            Hand bust = HandOf(Card.FaceValue.Ten, Card.FaceValue.Eight, Card.FaceValue.Five);
            bust.LetItRide = true;
            // A let-it-ride bust on 23 scores nothing and takes the round score down to 0.
            Assert.Equal(0, bust.CalculateScoreAndUpdateContext(ctx));
            Assert.Equal(0, ctx.Score.RoundScore);
            Assert.Equal(Hand.HandResult.Bust, bust.Result);
        }

        [Fact]
        public void ShoeHoldsDecksOf52DistinctCardsAndDealsOnIntoTheNextDeck()
        {
            CardShoe shoe = CardShoe.GenerateShoe(3);
            Assert.Equal(3, shoe.Decks.Count);
            foreach (Deck deck in shoe.Decks)
                Assert.Equal(52, deck.Cards.Select(c => c.ToString()).Distinct().Count());

            Card firstOfSecondDeck = shoe.Decks[1].Cards[0];
            // After 52 deals the first deck is used up. The next deal must return the very object
            // that led the second deck, and currentDeck must point at deck 1.
            for (int i = 0; i < 52; i++)
                shoe.Deal();
            Assert.Same(firstOfSecondDeck, shoe.Deal());
            Assert.Equal(1, shoe.currentDeck);
        }

        [Fact]
        public void HonestActionListScoresWhatTheClientsHandScoringGives()
        {
            // 10 7 stand | 10 4 hit 3 stand | 9 9 split: 9 8 stand, 9 2 double 10 | let it ride on 10 8 | closing new hand
            CardShoe shoe = ShoeStartingWith(
                Card.FaceValue.Ten, Card.FaceValue.Seven,
                Card.FaceValue.Ten, Card.FaceValue.Four, Card.FaceValue.Three,
                Card.FaceValue.Nine, Card.FaceValue.Nine, Card.FaceValue.Eight, Card.FaceValue.Two, Card.FaceValue.Ten,
                Card.FaceValue.Ten, Card.FaceValue.Eight);
            List<GameAction> actions = new List<GameAction>
            {
                A(GameAction.ActionType.NewHand, 0, 2, 1),
                A(GameAction.ActionType.NewHand, 2, 2, 2),
                A(GameAction.ActionType.Hit, 4, 3, 3),
                A(GameAction.ActionType.NewHand, 5, 2, 4),
                A(GameAction.ActionType.Split, 7, 2, 5),
                A(GameAction.ActionType.NextSplitHand, 9, 2, 6),
                A(GameAction.ActionType.DoubleDown, 9, 3, 7),
                A(GameAction.ActionType.NewHand, 10, 2, 8),
                A(GameAction.ActionType.LetItRide, 12, 2, 8),
                A(GameAction.ActionType.NewHand, 12, 2, 9),
            };

            // All five scored hands total 16 or more (17, 17, 17, 21, 18), hence the streak of 5.
            // TotalHandsPlayed of 5 shows that the closing NewHand, which takes the Twos at 12 and
            // 13, adds no hand of its own.
            GameScore score = Scoring.ScoreActionList(actions, shoe);

            RoundScoreContext expected = new RoundScoreContext();
            HandOf(Card.FaceValue.Ten, Card.FaceValue.Seven).CalculateScoreAndUpdateContext(expected);
            HandOf(Card.FaceValue.Ten, Card.FaceValue.Four, Card.FaceValue.Three).CalculateScoreAndUpdateContext(expected);
            HandOf(Card.FaceValue.Nine, Card.FaceValue.Eight).CalculateScoreAndUpdateContext(expected);
            Hand doubled = HandOf(Card.FaceValue.Nine, Card.FaceValue.Two, Card.FaceValue.Ten);
            doubled.DoubledDown = true;
            doubled.CalculateScoreAndUpdateContext(expected);
            Hand ride = HandOf(Card.FaceValue.Ten, Card.FaceValue.Eight);
            ride.LetItRide = true;
            ride.CalculateScoreAndUpdateContext(expected);

            Assert.Equal(GameScore.ValidEnum.Valid, score.Validity);
            Assert.Equal(expected.Score.RoundScore, score.RoundScore);
            Assert.Equal(5, score.TotalHandsPlayed);
            Assert.Equal(5, score.Longest16PlusStreak);
            Assert.Equal(1, score.LetItRideTimes);
            Assert.Equal(expected.Score.HighestLetItRideWager, score.HighestLetItRideWager);
        }

        /// <summary>
        /// Each row gives a description, the validity ScoreActionList must report, and the action
        /// list. All rows are replayed on the same shoe of Twos.
        /// </summary>
        public static IEnumerable<object[]> DishonestActionLists()
        {
            GameAction.ActionType N = GameAction.ActionType.NewHand, H = GameAction.ActionType.Hit,
                D = GameAction.ActionType.DoubleDown, S = GameAction.ActionType.Split, L = GameAction.ActionType.LetItRide;
            yield return new object[] { "first action not a new hand", GameScore.ValidEnum.Errors,
                new[] { A(H, 0, 3, 1), A(N, 1, 2, 2) } };
            // The first hand takes cards 0 and 1, so the hit should take card 2, not 3.
            yield return new object[] { "a card out of step", GameScore.ValidEnum.Errors,
                new[] { A(N, 0, 2, 1), A(H, 3, 3, 2) } };
            yield return new object[] { "double down on three cards", GameScore.ValidEnum.Errors,
                new[] { A(N, 0, 2, 1), A(H, 2, 3, 2), A(D, 3, 4, 3) } };
            // Four splits after one new hand would make five hands.
            yield return new object[] { "a fifth hand from splits", GameScore.ValidEnum.Errors,
                new[] { A(N, 0, 2, 1), A(S, 2, 2, 2), A(S, 4, 2, 3), A(S, 6, 2, 4), A(S, 8, 2, 5) } };
            yield return new object[] { "let it ride not right after a new hand", GameScore.ValidEnum.Errors,
                new[] { A(N, 0, 2, 1), A(H, 2, 3, 2), A(L, 3, 3, 2) } };
            GameAction tooQuick = A(H, 2, 3, 1);
            // The Hit is built at second 1, the same second as its NewHand, then moved 10 ms
            // later, so it follows the deal by just 10 ms.
            tooQuick.timeStamp = tooQuick.timeStamp.AddMilliseconds(10);
            yield return new object[] { "a reaction of 10 ms", GameScore.ValidEnum.Cheating,
                new[] { A(N, 0, 2, 1), tooQuick } };
        }

        [Theory]
        [MemberData(nameof(DishonestActionLists))]
        public void ScoringRefusesDishonestActionLists(string what, GameScore.ValidEnum validity, GameAction[] actions)
        {
            // Every card is a Two, so these lists are refused for their order, positions or timing
            // rather than for any card values.
            CardShoe shoe = ShoeStartingWith(Card.FaceValue.Two, Card.FaceValue.Two, Card.FaceValue.Two, Card.FaceValue.Two);
            // Assert.True takes a message, so a failing row reports its description.
            Assert.True(validity == Scoring.ScoreActionList(actions.ToList(), shoe).Validity, what);
        }
    }
}
