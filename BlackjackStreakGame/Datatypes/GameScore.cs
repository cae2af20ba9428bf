namespace BlackjackStreakGame.Datatypes
{
    /// <remarks>
    /// Contains an exhaustive list of scoring parameters so that all logic is separated from recording parameters.
    /// 
    /// The primary parameter should be RoundScore, because all the other information is really only includedin 
    /// case there comes a time when we want different algorithms.
    /// </remarks>
    public class GameScore
    {
        /// <summary>
        /// Distinct powers of two, so both flags can be set in one value without clashing.
        /// </summary>
        public static readonly int DBFlagError = 1;
        public static readonly int DBFlagCheating = 2;

        /// <summary>
        /// Implicit values make Errors = 1 and Cheating = 2, matching DBFlagError and
        /// DBFlagCheating; reordering the members breaks that match.
        /// </summary>
        public enum ValidEnum
        {
            Valid,
            Errors,
            Cheating
        }

        public ValidEnum Validity = ValidEnum.Valid; // for the recording round

        public int RoundScore;
        public int Longest16PlusStreak;
        public int HighestHit;
        public int TotalHits;

        public int TotalDoubleDowns;
        public int TotalSplits; // not included in the score, since you can get multiple split hands per card shoe
        public int TotalStands;
        public int TotalBusts;
        public int Total16Plus;

        public int TotalHandsPlayed; // in case teh score doesn't conveniently add up by 1.

        public int LetItRideTimes;
        public int HighestLetItRideWager;
    }
}
