/*
 * Bundles four leaderboard lists for serialization: three of online score rows and one of
 * aggregate rows. Each list stays null until it is assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BlackjackStreakGame.Datatypes
{
    [DataContractAttribute]
    public class TopScoresSummary
    {
        [DataMember]
        public List<OnlineHighScoreListEntry> Top5Today = null;
        [DataMember]
        public List<OnlineHighScoreListEntry> Top5ThisWeek = null;
        [DataMember]
        public List<OnlineHighScoreListEntry> Top10AllTime = null;
        [DataMember]
        public List<AggregateScoreListEntry> Top10MeanScoreAllTime = null;
    }
}
