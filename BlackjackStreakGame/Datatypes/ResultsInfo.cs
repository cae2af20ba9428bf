/*
 * Serializable payload for submitted results: the client version, an ordered list of actions of
 * the kind Scoring.ScoreActionList replays, and the reporter's city and country.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BlackjackStreakGame.Datatypes
{
    [DataContractAttribute]
    public class ResultsInfo
    {
        [DataMember]
        public string ClientVersion;
        [DataMember]
        public List<GameAction> Actions;        
        [DataMember]
        public string City;
        [DataMember]
        public string CountryTerritory;        
    }
}
