#region Using Directives

using System.Windows;
using System.Runtime.Serialization.Json;
using BlackjackStreakGame.Datatypes;

#endregion

namespace BlackjackStreakClient.ServiceEndpoints
{
    /// <summary>
    /// Service endpoint for retrieving the authenticated player's information,
    /// including sessions.
    /// </summary>
    public class MeEndpoint : ServiceEndpoint<MeRequestInfo>
    {
        /// <summary>
        /// Initializes a new instance of the MeEndpoint class.
        /// </summary>
        public MeEndpoint()
            : base("players/me", RequestType.GET)
        {
        }

    }
}
