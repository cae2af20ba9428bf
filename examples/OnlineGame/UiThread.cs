using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace OnlineGame
{
    /// <summary>
    /// What the phone's UI thread does for the game screen: runs every posted callback (the service's answers)
    /// in turn on the one thread that calls Run, and a tick at each interval (GameSessionViewControl's timer).
    /// </summary>
    public class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> queue =
            new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();
        private readonly TimeSpan tickInterval;

        public UiThread(TimeSpan tickInterval)
        {
            this.tickInterval = tickInterval;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
        }

        /// <summary>
        /// Runs posted callbacks and ticks until done() holds or the limit has passed; returns done().
        /// </summary>
        public bool Run(Action tick, Func<bool> done, TimeSpan limit)
        {
            SynchronizationContext.SetSynchronizationContext(this);
            DateTime end = limit == Timeout.InfiniteTimeSpan ? DateTime.MaxValue : DateTime.UtcNow + limit;
            DateTime nextTick = DateTime.UtcNow;
            while (!done() && DateTime.UtcNow < end)
            {
                TimeSpan wait = nextTick - DateTime.UtcNow;
                KeyValuePair<SendOrPostCallback, object> work;
                if (queue.TryTake(out work, wait > TimeSpan.Zero ? wait : TimeSpan.Zero))
                {
                    work.Key(work.Value);
                }
                else
                {
                    tick();
                    nextTick = DateTime.UtcNow + tickInterval;
                }
            }
            return done();
        }
    }
}
