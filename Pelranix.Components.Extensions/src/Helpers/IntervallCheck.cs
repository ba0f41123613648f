using System;
using System.Collections.Concurrent;
using Pelranix.Components.Extensions.Tracing;

namespace Pelranix.Components.Extensions.Helpers
{
	/// <summary>
	/// Prüft ein bestimmtes Item vom Typ T auf eine bestimmte Art,
	/// mit einer bestimmten ignore-Zeit.
	/// </summary>
	public class IntervallCheck : IntervallCheck<object>{}

    /// <summary>
    /// Check, wann ein bestimmtes Zeitintervall übergeschritten ist. Angabe pro Type
    /// 
    /// </summary>
    public class IntervallCheck<T> 
    {
        /// <summary>
        /// The shared instance is created lazily on first access, and the static SetInterval,
        /// SetLastTimeStamp and IsElapsed methods all go through it.
        /// </summary>
        private static IntervallCheck<T> s_Default;

        public static IntervallCheck<T> Default
        {
            get
            {
                if (s_Default == null)
                {
                    // Of two first callers at once, both get the instance stored first.
                    System.Threading.Interlocked.CompareExchange(ref s_Default, new IntervallCheck<T>(), null);
                }
                return s_Default;
            }
        }


        public static TimeSpan DefaultTimeSpan
        {
            get;
            set;
        }


        /// <summary>
        /// Keys that were never configured get a one-minute interval unless DefaultTimeSpan is
        /// changed before their first check.
        /// </summary>
        static IntervallCheck()
        {
            DefaultTimeSpan = TimeSpan.FromMinutes(1);
        }

        public IntervallCheck()
        {
            InitializeThings();
        }

        private ConcurrentDictionary<T, DateTime> m_LastActionDict;
        private ConcurrentDictionary<T, TimeSpan> m_CyclusLengthDict;

        private void InitializeThings()
        {
            m_LastActionDict = new ConcurrentDictionary<T, DateTime>();
            m_CyclusLengthDict = new ConcurrentDictionary<T,TimeSpan>();
        }

        public static void SetInterval(T key, TimeSpan length)
        {
            Default.SetIntervalM(key, length);
        }


        public static void SetLastTimeStamp(T key, DateTime timestamp)
        {
            Default.SetLastTimeStampM(key, timestamp);
        }
        /// <summary>
        /// Gibt an, ob ein Testintervall überschritten wird (im Vergleich zur letztenPrüfung)
        /// 
        /// Wird ein fall true zurückgegeben, wird der ein Timestamp gesetzt
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool IsElapsed(T key, bool setLastActionTimestamp = true)
        {
            return Default.IsElapsedM(key, setLastActionTimestamp);
        }


        public void SetIntervalM(T key, TimeSpan length)
        {
            // Setting an interval also resets the last timestamp to DateTime.MinValue, so the next
            // IsElapsedM call for this key returns true.
            m_CyclusLengthDict[key] = length;

            m_LastActionDict[key] = DateTime.MinValue;
        }


        public void SetLastTimeStampM(T key, DateTime timestamp  )
        {
            m_LastActionDict[key] = timestamp;
        }

        /// <summary>
        /// Gibt an, ob ein Testintervall überschritten wird (im Vergleich zur letztenPrüfung)
        /// 
        /// Wird ein fall true zurückgegeben, wird der ein Timestamp gesetzt
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool IsElapsedM(T key, bool setLastActionTimestamp = true)
        {
            // Unknown keys are registered with DefaultTimeSpan and DateTime.MinValue, so the first
            // check for a new key is always elapsed.
            CheckKeyAndSetDefault(key);

            DateTime now = DateTime.Now;

            // The comparison is strict: with a 1 minute interval and the last action at 10:00:00,
            // a check at exactly 10:01:00 still returns false.
            DateTime lastAction = m_LastActionDict[key];
            if (lastAction + m_CyclusLengthDict[key]  < now)
            {
                // Passing false lets a caller test the interval without starting a new cycle.
                if (setLastActionTimestamp)
                {
                    // Of two callers at once, only the one that moves the timestamp on gets true.
                    return m_LastActionDict.TryUpdate(key, now, lastAction);
                }
                return true;
            }
            else
            {

                return false;
            }
        }

        private void CheckKeyAndSetDefault(T key )
        {
            if (!m_CyclusLengthDict.ContainsKey(key))
            {
                m_CyclusLengthDict[key] = DefaultTimeSpan;
            }

            if (!m_LastActionDict.ContainsKey(key))
            {
                m_LastActionDict[key] = DateTime.MinValue;
            }
 
        }
    }
}
