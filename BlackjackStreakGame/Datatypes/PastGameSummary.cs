/*
 * Serializable record of a finished game: its ID, end time, and a list of online score rows that
 * stays null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BlackjackStreakGame.Datatypes
{
    [DataContractAttribute]
    public class PastGameSummary
    {
        [DataMember]
        public int GameID;
        [DataMember]
        public DateTime EndTime;

        [DataMember]
        public List<OnlineHighScoreListEntry> Scores = null;
    }
}
