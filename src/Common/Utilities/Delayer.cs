/*
 * Produces growing waits for retry loops: each Delay waits the current interval and then doubles
 * it, up to the maximum, and Reset returns to the minimum. With a one-second minimum and a
 * ten-second maximum, the waits are 1, 2, 4, 8, 10 and 10 seconds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalvaVel.Common.Utilities
{
    internal class Delayer
    {
        private readonly TimeSpan _min;
        private readonly TimeSpan _max;
        /// <summary>
        /// Updated without a lock, so one instance serves one sequential loop; a zero minimum never
        /// grows, because zero doubled is zero.
        /// </summary>
        private TimeSpan _next;

        public Delayer(TimeSpan min, TimeSpan max)
        {
            _min = min;
            _max = max;
            _next = min;
        }

        public Task Delay(CancellationToken token)
        {
            var delay = _next;

            _next += _next;

            if (_next > _max)
            {
                _next = _max;
            }

            return Task.Delay(delay, token);
        }

        public void Reset()
        {
            _next = _min;
        }
    }
}
