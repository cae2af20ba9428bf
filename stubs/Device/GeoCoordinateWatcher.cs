// Stand-in for the phone's position watcher (System.Device.Location), a device that .NET here does not have.
// It reports the position given in the environment variable BLACKJACKSTREAK_POSITION ("LAT,LONG", invariant
// culture) once it is started, and none when that is unset. The phone build uses the real class.
using System;
using System.Globalization;

namespace System.Device.Location
{
    public class GeoCoordinate
    {
        public double Latitude { get; private set; }
        public double Longitude { get; private set; }

        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }

    public class GeoPosition<T>
    {
        public T Location { get; private set; }

        public GeoPosition(T location)
        {
            Location = location;
        }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPosition<T> Position { get; private set; }

        public GeoPositionChangedEventArgs(GeoPosition<T> position)
        {
            Position = position;
        }
    }

    public class GeoCoordinateWatcher
    {
        public const string PositionVariable = "BLACKJACKSTREAK_POSITION";

        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        public void Start()
        {
            string position = Environment.GetEnvironmentVariable(PositionVariable);
            if (string.IsNullOrEmpty(position))
                return;

            string[] latLong = position.Split(',');
            GeoCoordinate location = new GeoCoordinate(
                double.Parse(latLong[0], CultureInfo.InvariantCulture),
                double.Parse(latLong[1], CultureInfo.InvariantCulture));
            if (PositionChanged != null)
                PositionChanged(this, new GeoPositionChangedEventArgs<GeoCoordinate>(new GeoPosition<GeoCoordinate>(location)));
        }

        /// <summary>
        /// The position is reported once, at Start: there is nothing to stop.
        /// </summary>
        public void Stop()
        {
        }
    }
}
