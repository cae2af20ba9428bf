#region Using Directives

using System.Windows;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using BlackjackStreakGame.Datatypes;

#endregion

namespace BlackjackStreakClient.ServiceEndpoints
{
    /// <summary>
    /// Service endpoint for retrieving the authenticated player's friends list.
    /// </summary>
    public class GetFriendsEndpoint : ServiceEndpoint<List<FriendInfo>>
    {
        /// <summary>
        /// Initializes a new instance of the GetFriendsEndpoint class.
        /// </summary>
        public GetFriendsEndpoint()
            : base("players/me/friends", RequestType.GET)
        {}
    }
}
