using System.Collections.Generic;

namespace BlackjackStreakGame.Datatypes
{
    /// <summary>
    /// The database stores a ton of stuff about the player.
    /// 
    /// For the moment I only track their game events.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Starts empty rather than null, so actions can be appended right away.
        /// </summary>
        public List<GameAction> Actions = new List<GameAction>();
    }
}
