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
        

        public DateTime CurrentTimeUtc = DateTime.UtcNow;

        public delegate void NetworkTimeResponseHandler(Exception e, DateTime UtcTime);
        private NetworkTimeResponseHandler _RequestCompleted = null;
        public event NetworkTimeResponseHandler RequestCompleted
        {
            add
            {
                NetworkTimeResponseHandler initialHandler;
                NetworkTimeResponseHandler newHandler;
                do
                {
                    initialHandler = _RequestCompleted;
                    newHandler = (NetworkTimeResponseHandler)Delegate.Combine(initialHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _RequestCompleted, newHandler, initialHandler) != initialHandler);            
            }
            remove
            {
                NetworkTimeResponseHandler initialHandler;
                NetworkTimeResponseHandler newHandler;
                do
                {
                    initialHandler = _RequestCompleted;
                    newHandler = (NetworkTimeResponseHandler)Delegate.Remove(initialHandler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _RequestCompleted, newHandler, initialHandler) != initialHandler);            
            }
        }

        private WebClient client;
        public void GetTime()
        {
            client = new WebClient();
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
            requestStart = DateTime.UtcNow;
            client.DownloadStringAsync(NetworkTimeURI);
        }

        private DateTime requestStart;
        void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (_RequestCompleted != null)
                    _RequestCompleted(e.Error, CurrentTimeUtc);
                return;
            }
         
            string utime = client.ResponseHeaders["Time"];


            try
            {
                DateTime serverTime = DateTime.Parse(utime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);

                TimeSpan roundTripTime = DateTime.UtcNow - requestStart;
                CurrentTimeUtc = serverTime + TimeSpan.FromTicks(roundTripTime.Ticks / 2);
                
                if (_RequestCompleted != null)
                    _RequestCompleted(null, CurrentTimeUtc);
            }
            catch (Exception ex)
            {
                if (_RequestCompleted != null)
                    _RequestCompleted(ex, CurrentTimeUtc);
            }
        }
    }
}
