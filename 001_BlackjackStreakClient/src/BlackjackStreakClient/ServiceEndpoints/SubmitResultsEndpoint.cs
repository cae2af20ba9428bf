using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient.ServiceEndpoints
{
    public class SubmitResultsEndpoint : ServiceEndpoint<GameStateInfo>
    {
        public SubmitResultsEndpoint() : base("gameplay/results", ServiceEndpoint<GameStateInfo>.RequestType.INVOKE)
        {
        }
    }
}
