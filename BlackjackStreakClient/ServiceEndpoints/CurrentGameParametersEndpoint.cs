/*
 * Endpoint that fetches CurrentGameParameters with a GET on gameplay/parameters.
 */
using System.Windows;

using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient.ServiceEndpoints
{
    public class CurrentGameParametersEndpoint : ServiceEndpoint<CurrentGameParameters>
    {
        public CurrentGameParametersEndpoint() : base("gameplay/parameters", RequestType.GET)
        {
        }
    }
}
