#region Using Directives

using System.Windows;
using System.Runtime.Serialization.Json;
using BlackjackStreakGame.Datatypes;

#endregion

namespace BlackjackStreakClient.ServiceEndpoints
{
    /// <summary>
    /// Service endpoint for returning a round's score summary and most points info for a specific game.
    /// </summary>
    public class GetScoresForGameEndpoint : ServiceEndpoint<PastGameSummary>
    {
        /// <summary>
        /// Initializes a new instance of the GetScoresForGameEndpoint class.
        /// </summary>
        public GetScoresForGameEndpoint()
            : base("scores/game/", RequestType.GET)
        {
        }
    }
}
