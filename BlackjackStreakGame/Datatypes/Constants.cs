/*
 * Holds the tunable rules of play as one serializable object. Values returns a shared default
 * instance until another Constants object is assigned, and Scoring reads its limits through
 * Values.
 */
using System;

namespace BlackjackStreakGame.Datatypes
{
 [System.Runtime.Serialization.DataContractAttribute]
    public class Constants
    {

        private static readonly Constants Defaults = new Constants();
        /// <summary>
        /// Null means no override, so assigning null to Values makes later reads fall back to
        /// Defaults.
        /// </summary>
        private static Constants _values = null;
        public static Constants Values
        {
            get 
            {  
                if (_values == null)
                    _values = Defaults;
                    
                return _values; 
            }
            set
            {
                _values = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public TimeSpan RoundLength = new TimeSpan(0,0,45);
        [System.Runtime.Serialization.DataMemberAttribute]
        public TimeSpan StatsCalculationTime = new TimeSpan(0, 0, 5);
        [System.Runtime.Serialization.DataMemberAttribute]
        public TimeSpan TimeBetweenRounds = new TimeSpan(0, 0, 15);
        [System.Runtime.Serialization.DataMemberAttribute]
        public TimeSpan DoubleDownBustCooldownTime = new TimeSpan(0, 0, 3);

        /// <summary>
        /// Scoring rejects a Split once this many hands already exist.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public int MaxSplitHands = 4;
        [System.Runtime.Serialization.DataMemberAttribute]
        public int MaxCardsPerHand = 7;
        [System.Runtime.Serialization.DataMemberAttribute]
        public int DecksPerShoe = 14;
        /// <summary>
        /// Scoring accepts a move to the next deck only when the last action's card index plus its
        /// card count reaches at least 36.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute]
        public int NewDeckCardIndex = 36;

        [System.Runtime.Serialization.DataMemberAttribute]
        public string MinSupportedClient = "1.4.0.0";               

        /// <summary>
        /// Not serialized. Scoring marks as cheating any card-drawing action that comes within this
        /// 10 ms of the previous action.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMemberAttribute]
        public TimeSpan CheaterMaxReactionTime = TimeSpan.FromMilliseconds(10);
    }
}
