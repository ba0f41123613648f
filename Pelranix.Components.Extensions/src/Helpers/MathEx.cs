/*
 * Static numeric helpers: a strict-maximum test, rounding conversions, clamping, min and max over
 * many values, straight lines through two points, and statistics (median, quickselect order
 * statistic, percentile, modes). The two-point line methods chain: the slope comes first, then the
 * intercept, then evaluation of y. NthOrderStatistic and MedianWithoutSort reorder the caller's
 * IList in place, and Percentile sorts the caller's array in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelranix.Components.Extensions.Helpers
{
    public static class MathEx
    {
        #region Compare
        
        /// <summary>
        /// True only when first has a value and is strictly greater than every non-null other; null
        /// others are ignored. For example, (5, 3, null, 4) gives true, (5, 5) gives false, and a
        /// set first with no others gives true.
        /// </summary>
        public static bool IsFirstValueBigger(float? first, params float?[] others)
        {
            bool ret = true;
            if (!first.HasValue)
            {
                ret = false;
            }
            else
            {
                foreach (var other in others)
                {
                    if (other.HasValue)
                    {
                        if (
                            (other.Value >= first.Value)
                            )
                        {
                            ret = false;
                            break;
                        }
                    }
                }
            }

            return ret;
        }


        #endregion Compare


        #region Covert

        public static long RoundToLong(double value)
        {
            // Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4. Convert throws
            // OverflowException for NaN or results outside the target range.
            return Convert.ToInt64(Math.Round(value ));
        }

        public static int RoundToInt(double value)
        {
            return Convert.ToInt32(Math.Round(value ));
        }

        public static uint RoundToUint(double value)
        {
            // Any value below -0.5 rounds to a negative number and throws OverflowException.
            return Convert.ToUInt32(Math.Round(value));
        }

        public static int RoundToInt(decimal value)
        {
            return Convert.ToInt32(Math.Round(value));
        }
      


        public static byte RoundToByte(double value)
        {
            // The result must lie between 0 and 255. For example, 255.4 gives 255, but 255.5
            // rounds to the even 256 and throws.
            return Convert.ToByte(Math.Round(value));
        }
        public static byte RoundToByte(decimal value)
        {
            return Convert.ToByte(Math.Round(value));
        }

        #endregion Covert

        #region max/min

        /// <summary>
        /// On a tie, dt2 is returned. DateTime comparison looks only at ticks and ignores Kind.
        /// </summary>
        public static DateTime Max(DateTime dt1, DateTime dt2)
        {
            if (dt1 > dt2)
            {
                return dt1;
            }
            else
            {
                return dt2;
            }

        }

        public static DateTime Min(DateTime dt1, DateTime dt2)
        {
            if (dt1 < dt2)
            {
                return dt1;
            }
            else
            {
                return dt2;
            }
        }

        #endregion Compare

        /// <summary>
        /// Clamps value into [min, max]: MinMax(12, 0, 10) gives 10. If min is greater than max,
        /// max wins because Math.Min is applied last: (4, 5, 3) gives 3.
        /// </summary>
        public static double MinMax(this double value, double min, double max)
        {
            return Math.Min(max, Math.Max(min, value));
        }
        public static decimal MinMax(decimal value, decimal min, decimal max)
        {
            return Math.Min(max, Math.Max(min, value));
        }
        public static int MinMax(int value, int min, int max)
        {
            return Math.Min(max, Math.Max(min, value));
        }

        #region max/min List

        /// <summary>
        /// Null entries are skipped; with no values, or only nulls, the result is int.MinValue. The
        /// double overload returns double.MinValue, the most negative double.
        /// </summary>
        public static int MaxOfMany(params int?[] values)
        {
            int max = int.MinValue;
            foreach (var value in values)
            {
                if (value.HasValue)
                {
                    max = Math.Max(max, value.Value);
                }
            }

            return max;
        }

        public static double MaxOfMany(params double?[] values)
        {
            double max = double.MinValue;
            foreach (var value in values)
            {
                if (value.HasValue)
                {
                    max = Math.Max(max, value.Value);
                }
            }

            return max;
        }
        /// <summary>
        /// An empty list returns double.MaxValue. A single NaN makes the result NaN, because
        /// Math.Min propagates NaN.
        /// </summary>
        public static double MinOfMany(params double[] values)
        {
            double min = double.MaxValue;
            foreach (var value in values)
            {
                min = Math.Min(min, value);
            }

            return min;
        }
        /// <summary>
        /// An empty list returns int.MaxValue.
        /// </summary>
        public static int MinOfMany(params int[] values)
        {
            int min  = int.MaxValue;
            foreach (var value in values)
            {
                min = Math.Min(min, value);
            }

            return min;
        }

        #endregion max/min List

        #region Analysis

        public static double Analysis_GetYofLinearFunction(double x, double steigung, double yAchsenabschnitt)
        {
            return steigung * x + yAchsenabschnitt; //y = steigung * X + yAchsenabschnitt 
        }

        /// <summary>
        /// Example: the points (0,1) and (2,5) give slope 2 and intercept 5 - 2·2 = 1, so x = 3
        /// yields 7.
        /// </summary>
        public static double Analysis_GetYofLinearFunction(double x,  double x1, double y1, double x2, double y2)
        {
            var steigung = Analysis_GetSteigung(x1, y1, x2, y2);
            var yAchsenAbschnitt = Analysis_GetYAchsenAbschnitt(steigung, x2, y2);

            return Analysis_GetYofLinearFunction(x, steigung, yAchsenAbschnitt);

        }

        /// <summary>
        /// Equal x values give ±Infinity or NaN instead of an exception, because double division
        /// does not throw.
        /// </summary>
        public static double Analysis_GetSteigung(double x1, double y1, double x2, double y2)
        {
            return (y2 - y1) / (x2 - x1);
        }

        public static double Analysis_GetYAchsenAbschnitt(double x1, double y1, double x2, double y2)
        {
            var steigung= Analysis_GetSteigung(x1, y1, x2, y2);

            return Analysis_GetYAchsenAbschnitt(steigung, x2, y2);
        }

        public static double Analysis_GetYAchsenAbschnitt(double steigung ,double x, double y)
        {
            //y = mx + c ==> c = y - mx

            //=    Y2 - ((   (Y2-Y1)   /    (X2-X1)  )   * X2)
            //=    Y2 - (steigung   * X2)
            //=       y - (steigung * X) 

            return y - (steigung * x);
        }

        /// <summary>
        /// Absolute difference, so the order of the arguments does not matter.
        /// </summary>
        public static double Delta(double first, double second)
        {
            return Math.Abs(first - second);
        }

        /// <summary>
        /// Works on a sorted copy. An even count averages the two middle values: {3,1,2,10} sorts
        /// to 1,2,3,10 and gives 2.5. An odd count picks the element at rounded-up count/2 minus 1:
        /// for 5 values, 2.5 rounds to 3 and index 2 is used.
        /// </summary>
        public static double Median(this IEnumerable<double> list)
        {
            var numberList = list.OrderBy(numbers => numbers).ToList();

            var listSize = numberList.Count;
            double ret;
            if (listSize % 2 == 0) // even number of elements
            {
                var midPoint = listSize / 2;
                ret = (numberList.ElementAt(midPoint - 1) + numberList.ElementAt(midPoint)) / 2; // Durchschnitt
            }
            else // odd number of elements
            {
                var midPoint = (double)listSize / 2;
                midPoint =  Math.Round(midPoint, MidpointRounding.AwayFromZero);
                ret = numberList.ElementAt((int)(midPoint - 1));
            }
            return ret;

        }

        /// <summary>
        /// Zur nächst kleineren Zahl runden
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static int Median(this IEnumerable<int> list)
        {
            // Integer division truncates toward zero, so {1,2} gives 1 and {-2,-1} gives -1. An
            // empty list returns 0.
            var numberList = list.OrderBy(numbers => numbers).ToList();

            int ret;

            var listSize = numberList.Count;
            if (listSize == 0)
            {
                ret = 0;
            }
            else if (listSize % 2 == 0) // even number of elements
            {
                var midPoint = listSize / 2;
                ret = (numberList.ElementAt(midPoint - 1) + numberList.ElementAt(midPoint)) / 2; // Durchschnitt
            }
            else // odd number of elements
            {
                var midPoint = (double)listSize / 2;
                midPoint = Math.Round(midPoint, MidpointRounding.AwayFromZero);
                ret = numberList.ElementAt((int)(midPoint - 1));
            }
            return ret;


        }
        public static int Median(this IEnumerable<ushort> list)
        {

            // The ushort values are added as int, so the sum of the two middle values cannot
            // overflow.
            var numberList = list.OrderBy(numbers => numbers).ToList();

            int ret;

            var listSize = numberList.Count;
            if (listSize == 0)
            {
                ret = 0;
            }
            else if (listSize % 2 == 0) // even number of elements
            {
                var midPoint = listSize / 2;
                ret = (numberList.ElementAt(midPoint - 1) + numberList.ElementAt(midPoint)) / 2; // Durchschnitt
            }
            else // odd number of elements
            {
                var midPoint = (double)listSize / 2;
                midPoint = Math.Round(midPoint, MidpointRounding.AwayFromZero);
                ret = numberList.ElementAt((int)(midPoint - 1));
            }
            return ret;

        }

        /// <summary>
        /// Lomuto partition. Elements less than or equal to the pivot at end are moved before it,
        /// and the pivot's final index is returned. With rnd, a random element from [start, end) is
        /// first swapped into the end position.
        /// </summary>
        static int Partition<T>(this IList<T> list, int start, int end, Random rnd = null)
         where T : IComparable<T>
        {
            if (rnd != null)
                list.Swap(end, rnd.Next(start, end));

            var pivot = list[end];
            int lastLow = start - 1;
            for (int i = start; i < end; i++)
            {
                if (list[i].CompareTo(pivot) <= 0)
                    list.Swap(i, ++lastLow);
            }
            list.Swap(end, ++lastLow);
            return lastLow;
        }

        /// <summary>
        /// Select the N'th ordered object from a IList in average O(n) operations
        /// </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <param name="list">List with unsorted items</param>
        /// <param name="n">N'th order item</param>
        /// <param name="rnd">Random pivot instead of fixed last item pivot</param>
        /// <returns>N'th ordered item</returns>
        public static T NthOrderStatistic<T>(this IList<T> list, int n, Random rnd = null)
            where T : IComparable<T>
        {
            // n is zero-based in sorted order: 0 is the smallest. The list is reordered in place.
            return NthOrderStatistic(list, n, 0, list.Count - 1, rnd);
        }

        static T NthOrderStatistic<T>(this IList<T> list, int n, int start, int end, Random rnd)
            where T : IComparable<T>
        {
            // Quickselect: each pass keeps only the side that contains n, until the pivot lands
            // exactly at n.
            while (true)
            {
                var pivotIndex = list.Partition(start, end, rnd);
                if (pivotIndex == n)
                    return list[pivotIndex];

                if (n < pivotIndex)
                    end = pivotIndex - 1;
                else
                    start = pivotIndex + 1;
            }
        }

        public static void Swap<T>(this IList<T> list, int i, int j)
        {
            if (i == j)
            {
                return;
            }

            var temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }

        public static T MedianWithoutSort<T>(this IList<T> list)
          where T : IComparable<T>
        {
            // (Count - 1) / 2 picks the lower middle for even counts without averaging: 4 items
            // give index 1, the second smallest.
            return list.NthOrderStatistic((list.Count - 1) / 2);
        }

        public static double MedianWithoutSort<T>(this IEnumerable<T> sequence, Func<T, double> getValue)
        {
            // Projects the values into a new list, so the source sequence keeps its order.
            var list = sequence.Select(getValue).ToList();
            var mid = (list.Count - 1) / 2;
            return list.NthOrderStatistic(mid);
        }



        /// <summary>
        /// Linear interpolation at the one-based rank n = (N - 1)·p + 1. For N = 5 and p = 0.3, n
        /// is 2.2, so k = 2 and d = 0.2, and the result is s[1] + 0.2·(s[2] - s[1]). p = 0 gives
        /// the minimum and p = 1 the maximum.
        /// </summary>
        public static double Percentile(this double[] sequence, double excelPercentile)
        {
            Array.Sort(sequence);
            int N = sequence.Length;
            double n = (N - 1) * excelPercentile + 1;
            if (n == 1d) return sequence[0];
            else if (n == N) return sequence[N - 1];
            else
            {
                int k = (int)n;
                double d = n - k;
                return sequence[k - 1] + d * (sequence[k] - sequence[k - 1]);
            }
        }


        public static double Percentile(this ushort[] sequence, double excelPercentile)
        {
            Array.Sort(sequence);
            int N = sequence.Length;
            double n = (N - 1) * excelPercentile + 1;
            if (n == 1d) return sequence[0];
            else if (n == N) return sequence[N - 1];
            else
            {
                int k = (int)n;
                double d = n - k;
                return sequence[k - 1] + d * (sequence[k] - sequence[k - 1]);
            }
        }

        /// <summary>
        /// Groups equal values and returns every value tied at the highest count; {1,2,2,3,3} gives
        /// 2 and 3. If no value occurs more than once, the result is empty.
        /// </summary>
        public static IEnumerable<double> Modes(this IEnumerable<double> list)
        {
            var valueOccurrence =
                (from values in list
                group values by values
                    into valueCluster
                    select new
                    {
                        Value = valueCluster.Key,
                        Occurrence = valueCluster.Count()
                    }).ToList();

            var maxOccurrence = valueOccurrence.Max(g => g.Occurrence);

            return from x in valueOccurrence
                   where x.Occurrence == maxOccurrence
                   where maxOccurrence > 1
                   select x.Value;
        }
        #endregion Analysis
    }
}
