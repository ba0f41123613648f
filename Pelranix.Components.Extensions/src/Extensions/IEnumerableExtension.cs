/*
 * LINQ-style helpers over sequences: running an action on each item, random shuffling, projection
 * that drops null results, joining items into separated strings, and an overlap test. The joining
 * methods share one pattern, in which a first-item flag puts the separator before every item
 * except the first, so no trailing separator has to be trimmed. They differ in which items count
 * and in how a failure in enumeration, conversion or appending is handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Extensions
{
    public static class IEnumerableExtension
    {
        /// <summary>
        /// The action runs eagerly on each item in order, and an exception from it stops the loop
        /// and propagates.
        /// </summary>
        public static void Foreach<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
        {
            foreach (TSource item in source)
                action(item);
        }

        /// <summary>
        /// A single generator, created once, is shared by every call to OrderByRandom.
        /// </summary>
        private static Random s_Random = new Random();

        public static TSource[] OrderByRandom<TSource>(this IEnumerable<TSource> source)
        {
            // Erste: Random ranking zuweisen
            Dictionary<int, TSource> dic = new Dictionary<int, TSource>();
            foreach (TSource item in source)
            {
                int iIndex = 0;
                // Each item gets a distinct non-negative random key, and a key already in use is
                // drawn again, so Add never meets a duplicate.
                do
                {
                    iIndex = s_Random.Next();

                } while (dic.ContainsKey(iIndex));

                dic.Add(iIndex, item);
            }

            // Zweite: nach Random Ranking sortieren
            List<TSource> listRandom = new List<TSource>();
            if (dic.Count > 0)
            {
                // Sorting by key gives a random order: keys 907, 12 and 455 for A, B and C produce
                // B, C, A. An empty source gives an empty array, not null.
                foreach (int index in dic.Keys.OrderBy(x => x))
                {
                    listRandom.Add(dic[index]);
                }
            }
            return listRandom.ToArray();
        }

        /// <summary>
        /// Each element reaches the lambda as an object, and results equal to null are dropped, so
        /// the array can be shorter than the source; for a value-type T no result is null, so every
        /// item is kept.
        /// </summary>
        public static T[] ToArrayOfType<T>(this IEnumerable list, Func<object, T> lambda)
        {
            List<T> allTs = new List<T>();

            foreach (object item in list)
            {
                T newT = lambda(item);

                if (newT != null)
                    allTs.Add(newT);
            }

            return allTs.ToArray();
        }

        /// <summary>
        /// Typed overload with the same null filtering as the object-based one.
        /// </summary>
        public static T[] ToArrayOfType<U, T>(this IEnumerable<U> list, Func<U, T> lambda)
        {
            List<T> allTs = new List<T>();

            foreach (U item in list)
            {
                T newT = lambda(item);

                if (newT != null)
                    allTs.Add(newT);
            }

            return allTs.ToArray();
        }

        public static string ToConcatedString<T>(this IEnumerable<T> list, Func<T, string> lambda, string separator = ", ", bool catchExceptions = false, bool traceExceptions = false)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                bool isFirst = true;
                foreach (T item in list)
                {
                    // A null conversion is skipped entirely, with no separator: items mapped to
                    // "a", null and "c" give "a, c".
                    string converted = lambda(item);

                    if (converted != null)
                    {
                        if (!isFirst)
                        {
                            sb.Append(separator);
                        }
                        else
                        {
                            isFirst = false;
                        }
                        sb.Append(converted);
                    }
                }
            }
            catch (Exception ex)
            {
                if (traceExceptions) TraceX.WriteLine2(TraceXLevel.HandledException, TraceCategory.Extensions_Ienumerable, "HandledException at ToConcatedString", null, ex);
                // An exception from enumeration or from the lambda ends the loop; with
                // catchExceptions true the text built so far is returned, otherwise the exception
                // is rethrown. Tracing happens only when traceExceptions is set.
                if (!catchExceptions)
                    throw;

            }
            return sb.ToString();
        }

        public static string ToConcatedString<T>(this IEnumerable<T> list, string separator = ", ")
        {
            bool isFirst = true;
            StringBuilder sb = new StringBuilder();
            foreach (T item in list)
            {
                if (!isFirst)
                {
                    sb.Append(separator);
                }
                else
                {
                    isFirst = false;
                }
                // StringBuilder.Append(object) uses each item's ToString, and a null item adds
                // nothing but still gets its separator, so A, null, B gives "A, , B".
                sb.Append(item);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Collects errors instead of throwing. A failure while appending one item is recorded and
        /// the loop continues; a failure in the enumerator ends the loop and is recorded too.
        /// exceptions is null when nothing failed, never an empty array.
        /// </summary>
        public static string ToConcatedStringSecure<T>(this IEnumerable<T> list, out Exception[] exceptions, string separator = ", ")
        {
            List<Exception> exList = null;
            bool isFirst = true;
            StringBuilder sb = new StringBuilder();
            try
            {
                foreach (T item in list)
                {
                    try
                    {
                        if (!isFirst)
                        {
                            sb.Append(separator);
                        }
                        else
                        {
                            isFirst = false;
                        }
                        sb.Append(item);
                    }
                    catch (Exception ex)
                    {
                        if (exList == null)
                        {
                            exList = new List<Exception>();
                        }
                        exList.Add(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                if (exList == null)
                {
                    exList = new List<Exception>();
                }
                exList.Add(ex);
            }

            if (exList == null)
            {
                exceptions = null;
            }
            else
            {
                exceptions = exList.ToArray();
            }

            return sb.ToString();
        }
        /// <summary>
        /// Joins items like the out overload, but errors go into a list the caller owns: they are
        /// appended to an existing list, or a new list is created only when something failed, so a
        /// null list stays null on success.
        /// </summary>
        public static string ToConcatedStringSecure<T>(this IEnumerable<T> list, ref List<Exception> exceptions, string separator = ", ")
        {
            List<Exception> exList = null;
            bool isFirst = true;
            StringBuilder sb = new StringBuilder();
            try
            {
                foreach (T item in list)
                {
                    try
                    {
                        if (!isFirst)
                        {
                            sb.Append(separator);
                        }
                        else
                        {
                            isFirst = false;
                        }
                        sb.Append(item);
                    }
                    catch (Exception ex)
                    {
                        if (exList == null)
                        {
                            exList = new List<Exception>();
                        }
                        exList.Add(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                if (exList == null)
                {
                    exList = new List<Exception>();
                }
                exList.Add(ex);
            }

            if (exList != null)
            {
                if (exceptions != null)
                {
                    exceptions.AddRange(exList);
                }
                else
                {
                    exceptions = new List<Exception>(exList);
                }
            }

            return sb.ToString();
        }

        public static string ToConcatedFormatedString<T>(this IEnumerable<T> list, string formatString, string separator = ", ")
        {
            bool isFirst = true;
            StringBuilder sb = new StringBuilder();
            foreach (T item in list)
            {
                if (!isFirst)
                {
                    sb.Append(separator);
                }
                else
                {
                    isFirst = false;
                }
                // Each item is formatted on its own, so the format "[{0}]" over 1 and 2 gives
                // "[1], [2]"; a format that refers to {1} or higher throws FormatException.
                sb.Append(string.Format(formatString, item));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns true at the first item of l1 that Enumerable.Contains finds in l2 with the
        /// default equality; an empty l1 gives false. l2 is searched again for each item, so the
        /// cost grows with the product of the two lengths unless l2 is a collection with a fast
        /// Contains.
        /// </summary>
        public static bool HasIntersect<T>(this IEnumerable<T> l1, IEnumerable<T> l2)
        {
            foreach (T item in l1)
            {
                if (l2.Contains(item))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
