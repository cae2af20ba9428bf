using System;

namespace BlackjackStreakGame.Datatypes
{
    // constants that we use to control the game, including the balancing of the rules, the timing, etc.
    
    public class GameConstants
    {
        public static readonly TimeSpan ROUNDLENGTH = new TimeSpan( 0, 0, 0, 30, 0 ); /// 30 seconds for the moment
        /// <summary>
        /// Limits on one round: at most 4 split hands and 7 cards per hand.
        /// </summary>
        public static readonly int MAXSPLITHANDS = 4;
        public static readonly int MAXCARDSPERHAND = 7;
        /// <summary>
        /// Ten milliseconds, well below human reaction time.
        /// </summary>
        public static readonly TimeSpan CHEATINGREACTIONTIME = TimeSpan.FromMilliseconds( 10.0 );
      
    }
}
