/*
 * Keeps an offset between the local clock and a network time source. Refresh starts an
 * asynchronous NetworkTimeClient request, and each later UtcNow read adds the stored difference to
 * the local UTC clock.
 */
using System;

namespace BlackjackStreakGame.Common
{
    public class NetworkAdjustedTime
    {
        private readonly TimeSpan RefreshFrequency = TimeSpan.FromDays(1);
        private TimeSpan timeDelta = TimeSpan.Zero;
        private DateTime lastSuccessfulTimeUpdate = DateTime.MinValue;
        private DateTime lastTimeUpdateAttempt = DateTime.MinValue;
        private Exception lastError = null;

        /// <summary>
        /// Until a refresh succeeds the delta is zero, so this is just the local clock.
        /// </summary>
        public DateTime UtcNow { get { return DateTime.UtcNow + timeDelta; } }

        public void Refresh()
        {
            lastError = null;
            lastTimeUpdateAttempt = DateTime.UtcNow;
            NetworkTimeClient client = new NetworkTimeClient();
            client.RequestCompleted += new NetworkTimeClient.NetworkTimeResponseHandler(client_RequestCompleted);
            client.GetTime();
        }

        void client_RequestCompleted(Exception e, DateTime UtcTime)
        {
            lastError = e;
            
            // After a failed request the previous delta is kept.
            if (e == null)
            {
                lastSuccessfulTimeUpdate = DateTime.UtcNow;
                // Example: the server reports 12:00:05 while the local clock reads 12:00:00, so
                // the delta is +5 s.
                timeDelta = UtcTime - lastSuccessfulTimeUpdate;
            }
        }
    }
}
