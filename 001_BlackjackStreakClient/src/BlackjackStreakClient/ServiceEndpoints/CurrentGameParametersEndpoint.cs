using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient.ServiceEndpoints
{
    public class CurrentGameParametersEndpoint : ServiceEndpoint<CurrentGameParameters>
    {
        public CurrentGameParametersEndpoint() : base("gameplay/parameters", ServiceEndpoint<CurrentGameParameters>.RequestType.GET)
        {
        }
    }
}
