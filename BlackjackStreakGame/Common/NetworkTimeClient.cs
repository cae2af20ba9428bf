/*
 * Asks an HTTP time server for the current UTC time. It downloads a page with WebClient, reads the
 * server's "Time" response header, parses it as UTC and adds half the measured round trip. It then
 * raises RequestCompleted once with either the adjusted time or the exception. When it fails, the
 * event passes whatever CurrentTimeUtc held before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Windows;

namespace BlackjackStreakGame.Common
{
    public class NetworkTimeClient
    {
        public static Uri NetworkTimeURI = new Uri("http://time.windows.com", UriKind.Absolute);
        

        /// <summary>
        /// Set to the local clock at construction and replaced only after a successful parse, so
        /// error callbacks receive this fallback value.
        /// </summary>
        public DateTime CurrentTimeUtc = DateTime.UtcNow;

        public delegate void NetworkTimeResponseHandler(Exception e, DateTime UtcTime);
        public event NetworkTimeResponseHandler RequestCompleted;

        private WebClient client;
        public void GetTime()
        {
            client = new WebClient();
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
            // Recorded just before the download starts so the round trip covers the whole request.
            requestStart = DateTime.UtcNow;
            client.DownloadStringAsync(NetworkTimeURI);
        }

        private DateTime requestStart;
        void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (RequestCompleted != null)
                    RequestCompleted(e.Error, CurrentTimeUtc);
                return;
            }
         
            // A missing header gives null here, and the parse then throws into the catch below.
            string utime = client.ResponseHeaders["Time"];


            try
            {
                DateTime serverTime = DateTime.Parse(utime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);

                TimeSpan roundTripTime = DateTime.UtcNow - requestStart;
                // Half the round trip estimates the delay from the server back to the client; a
                // 200 ms round trip adds 100 ms to the parsed time.
                CurrentTimeUtc = serverTime + TimeSpan.FromTicks(roundTripTime.Ticks / 2);
                
                if (RequestCompleted != null)
                    RequestCompleted(null, CurrentTimeUtc);
            }
            catch (Exception ex)
            {
                if (RequestCompleted != null)
                    RequestCompleted(ex, CurrentTimeUtc);
            }
        }
    }
}
