/*
 * Range checks and conversions for numbers: exclusive and inclusive between tests for any
 * IComparable type, a half-open range test for doubles, conversion of a double to int through
 * MathEx.RoundToInt, and conversions of nullable values in which null becomes 0.
 */
using System;
using Pelranix.Components.Extensions.Helpers;

namespace Pelranix.Components.Extensions.Extensions
{
    public static class NumberExtensions
    {
        /// <summary>
        /// Exclusive at both ends: 5.IsBetween(5, 10) is false and 6.IsBetween(5, 10) is true.
        /// </summary>
        public static bool IsBetween<T>(this T checkNumber, T lower, T higher) where T : IComparable<T>
        {
            if (checkNumber.CompareTo(lower) <= 0)
                return false;
            if (checkNumber.CompareTo(higher) >= 0)
                return false;

            return true;
        }

        /// <summary>
        /// Inclusive at both ends: for the range 5 to 10, both 5 and 10 pass.
        /// </summary>
        public static bool IsBetweenOrEqual<T>(this T checkNumber, T lower, T higher) where T : IComparable<T>
        {
            if (checkNumber.CompareTo(lower) < 0)
                return false;
            if (checkNumber.CompareTo(higher) > 0)
                return false;

            return true;
        }

        public static bool IsInRange(this double value, double lowerThreshold, double upperThreshold)
        {
            // Half-open, so 1.0 is in the range 1.0 to 2.0 but 2.0 is not.
            return value >= lowerThreshold && value < upperThreshold;
        }

        public static int ToInt(this double d)
        {
            return MathEx.RoundToInt(d);
        }

        public static double ToDouble(this double? d)
        {
            if (!d.HasValue)
                return 0;
            else
                return d.Value;
        }
        public static int ToInt(this int? i)
        {
            if (!i.HasValue)
                return 0;
            else
                return i.Value;
        }
    }
}
