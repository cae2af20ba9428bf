#region Using Directives

using System;
using BlackjackStreakGame.Datatypes;
using BlackjackStreakGame;

#endregion

namespace BlackjackStreakClient.ServiceEndpoints
{
   /// <summary>
   /// Service endpoint for discovering
   /// the location of the player
   /// </summary>
    public class LocationEndpoint : ServiceEndpoint<LocationInfo>
    {
        /// <summary>
        /// Initializes a new instance of the LocationEndpoint class.
        /// </summary>
        public LocationEndpoint()
            : base("location/", RequestType.GET)
        {
        }


        public override void Start(object context, string parameters = null)
        {
            // Only null is rejected. An empty string or badly formed coordinates still reach
            // base.Start unchecked.
            if (parameters == null)
            {
                throw new Exception("Must provide location as \"LAT,LONG\"");
            }
            base.Start(context, parameters);
        }

    }
}
