using System;
using System.Linq;
using System.Runtime.Serialization;

namespace BlackjackStreakGame.Datatypes
{
    /// <summary>
    /// All times are UTC. ServerTimeUtcNow lets the other timestamps be read against the server's
    /// clock.
    /// </summary>
    [DataContractAttribute]
    public class GameStateInfo
    {
        [DataMember]
        public int GameID;                  //For any given ID, the start time, end time, and decks are all the same
        [DataMember]
        public DateTime ServerTimeUtcNow;   //Server's now
        [DataMember]
        public DateTime EndTime;            //For the given game ID, scores are no longer accepted after this time
        [DataMember]
        public DateTime StatsAvailableTime; //Results from the current game ID are available at this time
        [DataMember]
        public DateTime NextRoundStartTime; //The next game ID (and, by extension, the associated deck) is available at this time (e.g. EndTime if all players submitted scores early)
        /// <summary>
        /// Travels with the state, but members marked IgnoreDataMember are not included.
        /// </summary>
        [DataMember]
        public Constants Constants;
    }

    /// <summary>
    /// Pairs a game ID with its shoe; per the GameID note, the same ID always means the same shoe.
    /// </summary>
    [DataContractAttribute]
    public class CurrentGameParameters
    {
        [DataMember]
        public int GameID;                  //For any given ID, the start time, end time, and decks are all the same
        [DataMember]
        public CardShoe Shoe;
    }
}
