/*
 * Service endpoint for an INVOKE request on players/me/nickname/ that will not start without a
 * parameter string.
 */
using System;

using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient.ServiceEndpoints
{
    public class UpdatePlayerAccountInfo : ServiceEndpoint<PlayerAccountInfo>
    {
        public UpdatePlayerAccountInfo() : base("players/me/nickname/", RequestType.INVOKE) { }

        public override void Start(object context, string parameters = null)
        {
            if (parameters == null)
            {
                // A null parameter string throws here before any request is sent.
                throw new Exception("Must provide user name");
            }
            base.Start(context, parameters);
        }
    }
}
