using System;
using System.Collections.Generic;
using System.Linq;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakGame.Common
{
    /// <summary>
    /// Replays a recorded action list against the shoe to rebuild and verify the score. Any
    /// inconsistency returns a score that carries only a validity flag.
    /// </summary>
    public class Scoring
    {
        private static GameScore ReturnErrorScore(GameScore.ValidEnum ValidityFlag)
        {
            GameScore score = new GameScore();
            score.Validity = ValidityFlag;
            return score;
        }

        /// <summary>
        /// Number of shoe cards each action consumes. NextSplitHand, LetItRide and any other action
        /// draw nothing, so they return 0.
        /// </summary>
        private static int CardsPerAction(GameAction.ActionType action)
        {
            int cardCount = 0;

            switch (action)
            {
                case GameAction.ActionType.DoubleDown:
                    cardCount = 1;
                    break;

                case GameAction.ActionType.Hit:
                    cardCount = 1;
                    break;

                case GameAction.ActionType.NewHand:
                    cardCount = 2;
                    break;

                case GameAction.ActionType.Split:
                    cardCount = 2;
                    break;
            }

            return cardCount;
        }

        /// <summary>
        /// Checks that each draw continues exactly where the previous one stopped, within the same
        /// deck or at the start of the next deck.
        /// </summary>
        private static bool ValidateDeckAndCardIndices(GameAction a, GameAction lastAction, int totalDeckCount)
        {
            // Some actions don't require a card draw, so don't do any tests - assume they're valid
            if (a.Action == GameAction.ActionType.NextSplitHand || a.Action == GameAction.ActionType.LetItRide)
                return true;

            // Check that the current action isn't out of bounds
            if (a.deckIndex < 0 || a.deckIndex >= totalDeckCount || a.cardIndex < 0 || a.cardIndex > 52 - CardsPerAction(a.Action))
                return false;

            // Check for sanity in the dealt card(s), i.e. it's within one of the allowed decks, between 0 & 51 and if high enough
            // that it's consistent with having just switched decks
            if (a.deckIndex < lastAction.deckIndex)
                return false;

            // Moving to a new deck is only accepted near the end of the old one, and only from
            // card 0 of the very next deck.
            if (a.deckIndex > lastAction.deckIndex)
            {
                // We've switched decks within a single hand - verify that we're in the last two cards of the old deck
                if (a.Action != GameAction.ActionType.NewHand && lastAction.cardIndex + lastAction.cardCount < 50)
                    return false;

                // Switching decks is only allowed once the old deck has been dealt up to the new deck card index
                if (lastAction.cardIndex + lastAction.cardCount < Constants.Values.NewDeckCardIndex)
                    return false;

                // We should have started dealing from the new deck from the beginning
                if (a.cardIndex != 0)
                    return false;

                // The new deck should be the incremented previous deck count
                if (a.deckIndex != lastAction.deckIndex + 1)
                    return false;
            }
            else
            {
                // Within one deck, indices must be contiguous. For example, a NewHand at 4 uses
                // cards 4 and 5, so the next Hit must be at 6. Actions that draw nothing still
                // carry indices, and the following action is checked against them.
                if (a.cardIndex != lastAction.cardIndex + CardsPerAction(lastAction.Action))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns Valid with accumulated stats, Errors for an impossible sequence, or Cheating for
        /// reactions that are too fast. A hand only counts once a later NewHand or NextSplitHand
        /// closes it.
        /// </summary>
        public static GameScore ScoreActionList(List<GameAction> Actions, CardShoe shoe, List<Hand> DebugHands = null)
        {
            Hand h = new Hand();
            List<Hand> hs = new List<Hand>();
            int CurrentHandIndex = 0;
            int TotalHandCount = 0;

            // The context carries RoundScore and Over16Streak across every hand in the list.
            RoundScoreContext ctx = new RoundScoreContext();

            hs.Add(h);

            GameAction lastAction = null;

            //Verify that the first action is a New Hand
            if (Actions.Count == 0 || Actions[0].Action != GameAction.ActionType.NewHand || Actions[0].deckIndex != 0 || Actions[0].cardIndex != 0)
                return ReturnErrorScore(GameScore.ValidEnum.Errors);

            // The first action is already known to be NewHand at deck 0, card 0, so it skips the
            // checks and goes straight to dealing.
            for (int actionIndex = 0; actionIndex < Actions.Count; actionIndex++)
            {
                GameAction a = Actions[actionIndex];

                if (lastAction != null)     //Validate against the previous action
                {
                    if (!ValidateDeckAndCardIndices(a, lastAction, shoe.Decks.Count))
                        return ReturnErrorScore(GameScore.ValidEnum.Errors);

                    //Verify for cheater - i.e. reaction time is less than threshold
                    if (a.Action != GameAction.ActionType.NextSplitHand && a.Action != GameAction.ActionType.LetItRide && (a.timeStamp - lastAction.timeStamp) <= Constants.Values.CheaterMaxReactionTime)
                            return ReturnErrorScore(GameScore.ValidEnum.Cheating);

                    // These checks use the hand as it was before this action is applied.
                    switch (a.Action)
                    {
                        case GameAction.ActionType.Hit:
                            if (h.Cards.Count >= Constants.Values.MaxCardsPerHand || h.DoubledDown)
                                return ReturnErrorScore(GameScore.ValidEnum.Errors);
                            break;

                        case GameAction.ActionType.DoubleDown:
                            if (h.Cards.Count != 2)
                                return ReturnErrorScore(GameScore.ValidEnum.Errors);
                            break;

                        case GameAction.ActionType.Split:
                            if (hs.Count >= Constants.Values.MaxSplitHands || h.Cards.Count != 2 || h.Cards[0].Face != h.Cards[1].Face)
                                return ReturnErrorScore(GameScore.ValidEnum.Errors);
                            break;

                        case GameAction.ActionType.NextSplitHand:
                            if (hs.Count - 1 == CurrentHandIndex)       //Currently pointing to the last split available
                                return ReturnErrorScore(GameScore.ValidEnum.Errors);
                            break;

                        case GameAction.ActionType.NewHand:
                            if (hs.Count - 1 != CurrentHandIndex)       //Not currently pointing at the last split available
                                return ReturnErrorScore(GameScore.ValidEnum.Errors);
                            break;

                        case GameAction.ActionType.LetItRide:
                            if (lastAction.Action != GameAction.ActionType.NewHand)    //Let It Ride only applicable after New Hands
                                return ReturnErrorScore(GameScore.ValidEnum.Errors);
                            break;
                    }

                    // A NewHand or NextSplitHand closes the current hand, so that hand is scored
                    // before moving on.
                    if (a.Action == GameAction.ActionType.NewHand || a.Action == GameAction.ActionType.NextSplitHand)
                    {
                        // If the total minus the last card is over 21, the hand was drawn to after
                        // busting. For example, 10+8+5+3 minus 3 is 23, which is rejected.
                        h.StandardBlackjackTotal = h.CalculateStandardBlackjackTotal();

                        //Check for errors - the hand must not already have been bust before its last card was drawn
                        if ((h.StandardBlackjackTotal - h.Cards[h.Cards.Count - 1].NumericValue()) > 21)
                            return ReturnErrorScore(GameScore.ValidEnum.Errors);

                        h.CalculateScoreAndUpdateContext(ctx);

                        // The next split hand already holds the two cards it was given by Split.
                        if (a.Action == GameAction.ActionType.NextSplitHand)
                        {
                            ctx.Score.TotalSplits++;
                            CurrentHandIndex++;

                            h = hs[CurrentHandIndex];
                        }
                        else
                        {
                            //Start a new hand only if there's another new hand after this
                            hs.Clear();
                            h = new Hand();
                            hs.Add(h);

                            CurrentHandIndex = 0;
                        }
                        TotalHandCount++;
                    }
                }

                // The action is applied only after it has passed validation.
                switch (a.Action)
                {
                    case GameAction.ActionType.Hit:                        
                        h.Cards.Add(shoe.Decks[a.deckIndex].Cards[a.cardIndex]);
                        break;

                    case GameAction.ActionType.DoubleDown:
                        if (h.Cards.Count != 2)
                            return ReturnErrorScore(GameScore.ValidEnum.Errors);
                        
                        h.DoubledDown = true;                        
                        h.Cards.Add(shoe.Decks[a.deckIndex].Cards[a.cardIndex]);
                        break;

                    case GameAction.ActionType.Split: 
                        //Verify that we don't have too many split hands
                        if (hs.Count >= Constants.Values.MaxSplitHands)
                            return ReturnErrorScore(GameScore.ValidEnum.Errors);

                        //Setup the second hand
                        Hand h2 = new Hand();

                        // The second card moves to a new hand, and each hand then draws one card,
                        // which matches the 2 cards CardsPerAction counts for Split.
                        Card c = h.Cards[1];
                        h2.Cards.Add(c);
                        h.Cards.Remove(c);

                        h.Cards.Add(shoe.Decks[a.deckIndex].Cards[a.cardIndex]);
                        h2.Cards.Add(shoe.Decks[a.deckIndex].Cards[a.cardIndex + 1]);

                        hs.Add(h2);
                        break;

                    case GameAction.ActionType.NewHand:
                        h.Cards.Add(shoe.Decks[a.deckIndex].Cards[a.cardIndex]);
                        h.Cards.Add(shoe.Decks[a.deckIndex].Cards[a.cardIndex + 1]);
                        break;

                    case GameAction.ActionType.LetItRide:
                        h.LetItRide = true;
                        break;
                }

                lastAction = a;
            }

            // The hand still open after the last action is not scored here.
            ctx.Score.Validity = GameScore.ValidEnum.Valid;

            return ctx.Score;
        }
    }
}
