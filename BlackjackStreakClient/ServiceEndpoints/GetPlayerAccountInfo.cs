/*
 * GET endpoint under players/ that returns PlayerAccountInfo. Start refuses null parameters, which
 * carry the user name passed on to the base request.
 */
using System;
using System.Windows;

using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient.ServiceEndpoints
{
    public class GetPlayerAccountInfo : ServiceEndpoint<PlayerAccountInfo>
    {
        public GetPlayerAccountInfo() : base("players/", RequestType.GET) { }

        public override void Start(object context, string parameters = null)
        {
            if (parameters == null)
            {
                throw new Exception("Must provide user name");
            }
            base.Start(context, parameters);
        }
    }
}
