/*
 * Serializable leaderboard row holding one player's totals and mean score. The two members marked
 * as ignored are for display only and are not part of the data contract.
 */
using System;
using System.Runtime.Serialization;

namespace BlackjackStreakGame.Datatypes
{
    [DataContractAttribute]
    public class AggregateScoreListEntry
    {
        [DataMember]
        public string Nickname { get; set; }
        [DataMember]
        public int MeanScore { get; set; }
        [DataMember]
        public int TotalGamesPlayed { get; set; }
        [DataMember]
        public int TotalHands { get; set; }
        [DataMember]
        public int TotalLetItRideTimes { get; set; }
        [DataMember]
        public int Longest16PlusStreak { get; set; }

        [IgnoreDataMember]
        public bool HighlightEntry { get; set; }
        [IgnoreDataMember]
        public int Index { get; set; }
    }
}
