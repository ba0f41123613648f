using System;
using System.Linq;

namespace Pelranix.Components.Extensions.Extensions
{
    public static class TimespanExtensions
    {
        public static long GetTotalMilliSecondsAsInt(this TimeSpan ts)
        {
            // Rounds half to even: 2.5 ms gives 2.
            return Convert.ToInt64(Math.Round(ts.TotalMilliseconds));
        }

        /// <summary>
        /// Builds a Short Timestring appropriate for the actual timespan.
        /// If the timespan exceeds one day, the days will be shown; otherwiese only hours, minutes and seconds.
        /// </summary>
        /// <param name="ts">The timespan to build the time string from</param>
        /// <returns>A time string with this form: [Dd ]hh:mm:ss</returns>
        public static string GetShortTimeString(this TimeSpan ts)
        {
            // Negative spans give negative parts, e.g. -1 hour is "-01:00:00".
            if (ts.Days == 0)
                return string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
            else
                return string.Format("{3:0}d {0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Days);
        }

    }
}
