using System;

namespace Pelranix.Components.Extensions.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Supports the comparison of two datetimes ignoring the year
        /// </summary>
        public static DateTime GetDateTimeOfYear(this DateTime date)
        {
            // The leap year 4 is used so dates from different years compare by month, day and time
            // only, 29 February included.
            return new DateTime(4, date.Month, date.Day).Add(date.TimeOfDay);
        }

        public static string ToFileName(this DateTime date, string extension = "")
        {
            // Sortable and free of colons, e.g. 2024-03-05 14-07-09-042.
            string sRetVal = date.Year.ToString("0000") + "-" + date.Month.ToString("00") + "-" + date.Day.ToString("00") + " " + date.Hour.ToString("00") + "-" + date.Minute.ToString("00") + "-" + date.Second.ToString("00") + "-" + date.Millisecond.ToString("000");
            if (!string.IsNullOrWhiteSpace(extension))
                sRetVal += "." + extension;

            return sRetVal;
        }

        /// <summary>
        /// Round a given DateTime to Seconds
        /// </summary>
        public static DateTime GetRoundedToSeconds(this DateTime dateTime)
        {
            // Truncates rather than rounds: 12:00:00.999 becomes 12:00:00; Kind is kept.
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Kind);
        }

        /// <summary>
        /// Round a given DateTime to MilliSeconds
        /// </summary>
        public static DateTime GetRoundedToMilliSeconds(this DateTime dateTime)
        {
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, dateTime.Millisecond, dateTime.Kind);
        }
    }
}
