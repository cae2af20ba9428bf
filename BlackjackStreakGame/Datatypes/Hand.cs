using System.Collections.Generic;
using System.Linq;

namespace BlackjackStreakGame.Datatypes
{
    /// <summary>
    /// One player hand. Aces are stored as 1 and promoted to 11 only during total calculation.
    /// </summary>
    public class Hand
    {
        public enum HandResult { None, Bust, Stood };
        public HandResult Result;
        public bool DoubledDown;
        public bool LetItRide;

        public List<Card> Cards = new List<Card>();

        public int StandardBlackjackTotal;

        ///////////////////////////////////////////////
        #region Standard game elevens logic

        /// <summary>
        /// For determining RealAce vs Over16Streak soft Eleven on status display, or standard blackjack division.
        /// </summary>
        public int CalculateStandardBlackjackTotal()
        {
            int acesConvertedToElevens = 0;
            return CalculateStandardBlackjackTotal(out acesConvertedToElevens);
        }

        /// <summary>
        /// For determining RealAce vs Over16Streak soft Eleven on status display, or standard blackjack division.
        /// </summary>
        /// <param name="SoftElevens">HOW MANY aces were converted to 11</param>
        public int CalculateStandardBlackjackTotal(out int SoftElevens)
        {
            // Every ace first counts as 1. Each ace is then raised by 10 while the total is 11 or
            // less. For example, A,A,9 is 11, then 21, and the second ace stays at 1, giving 21
            // with SoftElevens = 1.
            int elevens = 0;
            int acesConvertedToElevens = 0;
            int standardTotal = 0;
            for (int i = 0; i < Cards.Count; i++)
            {
                if (Cards[i].Face == Card.FaceValue.Ace)
                {
                    elevens++;  // we'll figure out where this goes into totals next.
                }

                // calculate the score as if elevens were ones
                standardTotal += Cards[i].NumericValue();
            }

            // then use the elevens to efficientlyhit our target
            // it's as simple as this, really:
            // - if, by switching one or more aces from 11 to 1 we bust, then we do it
            // - if not, stop and leave a soft eleven.
            for (
                int i = elevens;
                i > 0 && 21 - standardTotal >= 10;
                i--)
            {
                standardTotal += 10;
                acesConvertedToElevens++;
            }

            SoftElevens = acesConvertedToElevens;
            return standardTotal;
        }

        #endregion // Standard game elevens logic

        //////////////////////////////////////////////////////////////////////
        // score calculation:
        //  - basic: you get all the card values plus bonuses.
        //  - check for double down and let it ride cheating and multiply it out.
        //  - let it ride winners carry their entire balance forward into the next round;

        ///<summary>
        /// This function handles the scoring logic, including some garbage we need to track for searching, reporting,
        /// and statistics.
        /// </summary>
        /// <remarks>This used to take three forms: 
        ///     1) return an estimated score (a place name to check against a variety of rules)
        ///     2) full scoring that both adjusts the main application scores and updates the validiity flags and such
        ///     3) determine the validly calculated score in the case of cheating.
        /// 
        /// 1 is no longer needed because it's hooked up to the UI, and I'll stick with direct method calls (also a bit safer).
        /// 2 formerly called 3 if it wasn't valid, but in reality it's simpler to branch 2 and 3 into two separate entities and make two sets of calls. this is what I do now
        /// </remarks>
        public int CalculateScoreAndUpdateContext(RoundScoreContext ctx)
        {
            // Score the hand before updating the context. CalculateScoreReadOnly must see the
            // streak and RoundScore as they stood before this hand.
            int standardTotal = CalculateStandardBlackjackTotal();

            int gameScore = CalculateScoreReadOnly(ctx);

            /////////////////////////////////////////////////
            // Update Score Context
            ctx.Score.TotalHandsPlayed++;

            ctx.Score.RoundScore += gameScore;

            if (LetItRide)
            {
                // A let-it-ride hand outside 16..21 wipes the whole round score.
                if (standardTotal < 16 || standardTotal > 21)
                {
                    // if the player busts, then they lose their inheritance:
                    ctx.Score.RoundScore = 0;
                    // the result in the listbox will be 0 points for this hand, and the header will still show, on base score (not including let-it-ride),
                    // how many points they accumulated.
                }
            }

            // A total from 16 to 21 inclusive extends the streak. A bust or a total under 16
            // resets it.
            if (standardTotal < 16 || standardTotal > 21)
            {
                ctx.Over16Streak = 0;
            }
            else
            {
                ctx.Over16Streak++;
                ctx.Score.Total16Plus++;

                if (ctx.Score.Longest16PlusStreak < ctx.Over16Streak)
                    ctx.Score.Longest16PlusStreak = ctx.Over16Streak;
            }

            // Counts cards beyond the initial two, so a 5-card hand has 3 extra cards.
            int extraCards = Cards.Count - 2;
            if (standardTotal <= 21 && extraCards > ctx.Score.HighestHit)
            {
                ctx.Score.HighestHit = extraCards;
            }

            // note: this is kind of dumb, but for now i don't fix the database schema AND we have two different ways to hit. so quick-fix it here by doing this count as a header.
            if (DoubledDown)
            {
                ctx.Score.TotalDoubleDowns++;
            }
            else
            {
                ctx.Score.TotalHits += extraCards; // should exclude the first 2 cards, so subtract -2.
            }

            if (standardTotal > 21)
            {
                ctx.Score.TotalBusts++;
            }
            else if (!DoubledDown)
            {
                ctx.Score.TotalStands++;
            }

            if (LetItRide)
            {
                ctx.Score.LetItRideTimes++;
                if (ctx.Score.HighestLetItRideWager < ctx.Score.RoundScore)
                {
                    ctx.Score.HighestLetItRideWager = ctx.Score.RoundScore;
                }
            }

            return gameScore; // the calculated score for this hand.
        }

        /// <summary>
        /// No bonus until the streak reaches 3, then 200 per streak hand. For example, a streak of
        /// 3 gives 600 and a streak of 5 gives 1000.
        /// </summary>
        public static int StreakBonus(int streak)
        {
            int bonus = 0;
            if (streak > 2)
            {
                bonus = streak * 200;
            }

            return bonus;
        }

        /// <summary>
        /// Each extra card multiplies the bonus by 10. For example, 3 cards give 5, 4 give 50, and
        /// 5 give 500.
        /// </summary>
        public static int HitBonus(int cards)
        {
            int extraCards = cards - 2;
            if (extraCards > 0)
            {
                return 5 * (int)(System.Math.Pow(10, extraCards - 1));
            }
            return 0;
        }

        /// <summary>
        /// Computes this hand's points without changing ctx. On a bust it sets Result and returns
        /// 0.
        /// </summary>
        public int CalculateScoreReadOnly(RoundScoreContext ctx)
        {
            int acesConvertedToElevens = 0;
            int standardTotal = CalculateStandardBlackjackTotal(out acesConvertedToElevens);

            if (standardTotal > 21)
            {
                this.Result = HandResult.Bust;
                return 0; // since the player busted, we don't need the score calculated, except for stats.
            }

            //////////////////////////////////////////////////
            // Score Calculation

            int gameScore = 0;
            // Only as many aces as were promoted count as 11, taken in card order.
            for (int i = 0; i < Cards.Count; i++)
            {
                int value = Cards[i].NumericValue();
                if (value == 1 && acesConvertedToElevens > 0)
                {
                    acesConvertedToElevens--;
                    value = 11;
                }
                gameScore += value;
            }

            gameScore += HitBonus(Cards.Count);

            // streak bonus is active until(and including) an 22+ bust. Don't score it for exact 21 hands.
            if (standardTotal >= 16 && standardTotal <= 21)
                gameScore += StreakBonus(ctx.Over16Streak + 1); /// 1 at the moment because pregame adding was deprecated due to ULTIMATE GOOFING

            // A total of 21 is worth 1.5 times, truncated. For example, A+K scores 21 and becomes
            // 31.
            if (standardTotal == 21)
            {
                gameScore = (int)(gameScore * 1.5);
            }

            // Doubling is applied after the 21 multiplier, so a doubled 21 is worth 3 times its
            // base.
            if (DoubledDown && standardTotal <= 21)
            {
                gameScore *= 2;
            }

            // subtracting the previous bet happens in the player action FSM, doesn't happeneither here.
            if (LetItRide)
            {
                // A winning let-it-ride hand adds in the round score so far. A losing one earns
                // nothing.
                if (standardTotal >= 16 && standardTotal <= 21)
                {
                    gameScore += ctx.Score.RoundScore; // score of the previous hand.
                }
                else
                {
                    gameScore = 0;
                }
            }

            return gameScore;
        }
    }
}
