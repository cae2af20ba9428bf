/*
 * Endpoint for gameplay/results that uses the INVOKE request type, typed to GameStateInfo.
 */
using System.Windows;

using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient.ServiceEndpoints
{
    public class SubmitResultsEndpoint : ServiceEndpoint<GameStateInfo>
    {
        public SubmitResultsEndpoint() : base("gameplay/results", RequestType.INVOKE)
        {
        }
    }
}
