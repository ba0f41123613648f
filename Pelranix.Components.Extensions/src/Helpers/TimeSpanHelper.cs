using System;

namespace Pelranix.Components.Extensions.Helpers
{
    /// <summary>
    /// Erweiterung von Builtin TimeSpan
    /// </summary>
    public static class TimeSpanHelper
    {
        /// <summary>
        /// Schlicht (aus einer Param-Liste von TimeSpan) gibt das das kleinste Timespan wieder. Dies meistens in Überwachungstasks der Fall
        /// </summary>
        /// <param name="timeSpans"></param>
        /// <returns></returns>
        public static TimeSpan Min(params TimeSpan[] timeSpans)
        {
            // An empty call returns TimeSpan.MaxValue, which can be used as "no limit".
            var ret = TimeSpan.MaxValue;
            foreach(var ts in timeSpans)
            {
                if (ts < ret)
                {
                    ret = ts;
                }
            }

            return ret;
        }


        /// <summary>
        /// Schlicht (aus einer Param-Liste von TimeSpan) gibt das das gröbste Timespan wieder.
        /// </summary>
        /// <param name="timeSpans"></param>
        /// <returns></returns>
        public static TimeSpan Max(params TimeSpan[] timeSpans)
        {
            // An empty call returns TimeSpan.MinValue, which is negative.
            var ret = TimeSpan.MinValue;
            foreach (var ts in timeSpans)
            {
                if (ts > ret)
                {
                    ret = ts;
                }
            }

            return ret;
        }

    }


}
