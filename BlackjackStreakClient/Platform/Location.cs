using System;
using System.Device.Location;
using System.Globalization;
using System.Net;

using BlackjackStreakClient.ServiceEndpoints;
using BlackjackStreakGame.Datatypes;

namespace BlackjackStreakClient.Platform
{
    /// <summary>
    /// Finds the city and country of the phone, for the scores that the player shares.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// The player's city, or null when it is not known
        /// </summary>
        public static string City;

        /// <summary>
        /// The player's country, or null when it is not known
        /// </summary>
        public static string Country;

        private static GeoCoordinateWatcher watcher;

        /// <summary>
        /// Starts watching the phone's position; the first position is looked up.
        /// </summary>
        public static void StaticInitialize()
        {
            // Set before starting, so a lookup finishing afterwards is accepted.
            GlobalState.ShareLocation = true;
            // The handler is attached once; later calls only restart the watcher.
            if (watcher == null)
            {
                watcher = new GeoCoordinateWatcher();
                watcher.PositionChanged += new EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>(watcher_PositionChanged);
            }
            watcher.Start();
        }

        /// <summary>
        /// Stops watching the phone's position and forgets it.
        /// </summary>
        public static void Stop()
        {
            if (watcher != null)
            {
                watcher.Stop();
            }
            City = null;
            Country = null;
            GlobalState.ShareLocation = false;
        }

        private static void watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            // Stopping on the first fix means each Start produces one lookup.
            watcher.Stop();

            LocationEndpoint endpoint = new LocationEndpoint();
            endpoint.RequestComplete += new ServiceEndpoint<LocationInfo>.RequestCompleteEvent(endpoint_RequestComplete);
            endpoint.Error += new ServiceEndpoint<LocationInfo>.RequestFailedEvent(endpoint_Error);
            // Invariant culture keeps '.' as the decimal mark whatever the phone's locale, for
            // example "47.6,-122.3".
            endpoint.Start(null, e.Position.Location.Latitude.ToString(CultureInfo.InvariantCulture) + "," + e.Position.Location.Longitude.ToString(CultureInfo.InvariantCulture));
        }

        private static void endpoint_RequestComplete(LocationInfo Result, object context)
        {
            // Discards a lookup that completes after Stop has turned sharing off.
            if (Result != null && GlobalState.ShareLocation)
            {
                City = Result.City;
                Country = Result.Country;
            }
        }

        private static void endpoint_Error(HttpStatusCode Status, Exception Error)
        {
        }
    }
}
