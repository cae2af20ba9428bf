/*
 * Declares three leaderboard row contracts that share the same six score fields and two
 * display-only members left out of serialization. The offline form adds a UTC date with a
 * local-time view. The online form adds the player's name, ID and location, plus a computed
 * Location string.
 */
using System;
using System.Runtime.Serialization;

namespace BlackjackStreakGame.Datatypes
{
    [DataContractAttribute]
    public class HighScoreListEntry
    {
        [DataMember]
        public int Score { get; set; }
        [DataMember]
        public int Longest16PlusStreak { get; set; }
        [DataMember]
        public int HighestHit { get; set; }
        [DataMember]
        public int TotalHandsPlayed { get; set; }
        [DataMember]
        public int LetItRideTimes { get; set; }
        [DataMember]
        public int HighestLetItRideWager { get; set; }

        /// <summary>
        /// HighlightEntry and Index are not serialized, so they are back at their defaults after a
        /// round trip.
        /// </summary>
        [IgnoreDataMember]
        public bool HighlightEntry { get; set; }
        [IgnoreDataMember]
        public int Index { get; set; }
    }

    [DataContractAttribute]
    public class OfflineHighScoreListEntry
    {
        [DataMember]
        public int Score { get; set; }
        [DataMember]
        public int Longest16PlusStreak { get; set; }
        [DataMember]
        public int HighestHit { get; set; }
        [DataMember]
        public int TotalHandsPlayed { get; set; }
        [DataMember]
        public int LetItRideTimes { get; set; }
        [DataMember]
        public int HighestLetItRideWager { get; set; }

        [IgnoreDataMember]
        public bool HighlightEntry { get; set; }
        [IgnoreDataMember]
        public int Index { get; set; }
        /// <summary>
        /// Stored in UTC; Date below converts it on each read.
        /// </summary>
        [DataMember]
        public DateTime UtcDate { get; set; }
        /// <summary>
        /// Computed from UtcDate with the machine's current time zone and never serialized.
        /// </summary>
        [IgnoreDataMember]
        public DateTime Date { get { return UtcDate.ToLocalTime(); } }
    }

    [DataContractAttribute]
    public class OnlineHighScoreListEntry
    {
        [DataMember]
        public int Score { get; set; }
        [DataMember]
        public int Longest16PlusStreak { get; set; }
        [DataMember]
        public int HighestHit { get; set; }
        [DataMember]
        public int TotalHandsPlayed { get; set; }
        [DataMember]
        public int LetItRideTimes { get; set; }
        [DataMember]
        public int HighestLetItRideWager { get; set; }

        [IgnoreDataMember]
        public bool HighlightEntry { get; set; }
        [IgnoreDataMember]
        public int Index { get; set; }

        [DataMember]
        public string Nickname { get; set; }
        [DataMember]
        public int PlayerID { get; set; }
        [DataMember]
        public string City { get; set; }
        [DataMember]
        public string CountryTerritory { get; set; }
        [DataMember]
        public DateTime UtcDate { get; set; }

        /// <summary>
        /// Example: City "Paris" and CountryTerritory "France" give "Paris, France". Empty or
        /// "Unknown" values in both give "Unknown".
        /// </summary>
        [IgnoreDataMember]
        public string Location
        {
            get
            {
                string r = "";
                // The literal "Unknown" counts as missing, the same as null or empty.
                if (!String.IsNullOrEmpty(City) && City != "Unknown")
                    r += City + ", ";
                if (!String.IsNullOrEmpty(CountryTerritory) && CountryTerritory != "Unknown")
                    r += CountryTerritory;

                if (String.IsNullOrEmpty(r))
                    r = "Unknown";

                return r;
            }
            // Any value assigned here is discarded, because the getter always rebuilds the text
            // from City and CountryTerritory.
            set { ; }
        }
    }
}
