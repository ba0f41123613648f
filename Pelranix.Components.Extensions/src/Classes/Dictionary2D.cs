/*
 * Stores values under pairs of keys and keeps two observable lists beside the dictionary: the
 * first and the second key parts currently in use. Each pair is wrapped in a key made by
 * CreateKey, which carries the caller's hash function and caching flag, so lookups depend on that
 * function agreeing with part-wise equality. Writes through the pair indexer, Add and SetOrAdd put
 * new parts on the lists. Remove and RemoveAllKeys take a part off its list once no remaining
 * entry uses it. Queries by one part either check the lists or scan every entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Pelranix.Components.Extensions.Classes
{
    [Serializable]
    public class Dictionary2D<TKey1, TKey2, TValue> : Dictionary<Dictionary2DKey<TKey1, TKey2>, TValue>

    {
        #region [Properties]

        /// <summary>
        /// Passed into every key made by CreateKey; it tells that key whether to cache the hash
        /// code it computes.
        /// </summary>
        private bool m_StoreHashCodeOfKey = false;
        /// <summary>
        /// Handed to every key as its hash function; it must give equal results for pairs whose
        /// parts are equal, or lookups of a stored pair miss.
        /// </summary>
        private readonly Func<TKey1, TKey2, int> m_GetHashCodeFuncOfKey;
        /// <summary>
        /// Holds the distinct first parts used by at least one entry, as long as entries change
        /// only through this class's own members; ContainsKey1 and GetAllValues answer from it
        /// without a scan.
        /// </summary>
        private ObservableCollection<TKey1> m_Key1List;
        private ObservableCollection<TKey2> m_Key2List;

        public TValue[] this[TKey1 key1] => GetAllValues(key1);

        public TValue[] this[TKey2 key2] => GetAllValues(key2);

        public new TValue this[TKey1 key1, TKey2 key2]
        {
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CC0027:Empty catch block", Justification = "<Ausstehend>")]
            [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Generierter Code", "CC0021:Parameer nach ungenutzter Variable benennen.", Justification = "<Ausstehend>")]
            get
            {
                // A missing pair makes the base indexer throw KeyNotFoundException, which is
                // logged, and default(TValue) is returned; a zero or null result therefore cannot
                // tell absence from a stored default.
                try
                {
                    return base[CreateKey(key1, key2)];
                }
                catch (Exception ex2)
                {
                    Tracing.TraceX.WriteLine2(Tracing.TraceXLevel.HandledException, Tracing.TraceCategory.Extensions_Dict2d, "Fehler bei  TValue this[TKey1 key1, TKey2 key2]", null, ex2);
                    return default(TValue);
                }
            }

            set
            {
                // The parts are listed before the entry is written; Contains is a linear search,
                // so each write takes time in proportion to the number of distinct parts.
                if (!m_Key1List.Contains(key1))
                {
                    m_Key1List.Add(key1);
                }
                if (!m_Key2List.Contains(key2))
                {
                    m_Key2List.Add(key2);
                }
                base[CreateKey(key1, key2)] = value;
            }
        }

        #endregion [Properties]

        /// <summary>
        /// The hash function and caching flag are kept only to be passed to every key made later;
        /// both lists start empty.
        /// </summary>
        public Dictionary2D(Func<TKey1, TKey2, int> getHashCodeOfKey, bool storeHashCodeOfKey)
        {
            m_Key1List = new ObservableCollection<TKey1>();
            m_Key2List = new ObservableCollection<TKey2>();

            m_StoreHashCodeOfKey = storeHashCodeOfKey;
            m_GetHashCodeFuncOfKey = getHashCodeOfKey;
        }

        public void SetOrAdd(TKey1 key1, TKey2 key2, TValue value)
        {
            // One key is built and used for both the check and the overwrite; a new pair goes
            // through Add so that its parts get listed.
            Dictionary2DKey<TKey1, TKey2> key12 = CreateKey(key1, key2);
            if (!ContainsKey(key12))
            {
                Add(key1, key2, value);
            }
            else
            {
                base[key12] = value;
            }
        }

        public new void Add(TKey1 key1, TKey2 key2, TValue value)
        {
            if (!m_Key1List.Contains(key1))
            {
                m_Key1List.Add(key1);
            }
            if (!m_Key2List.Contains(key2))
            {
                m_Key2List.Add(key2);
            }

            // Unlike the indexer, base.Add throws ArgumentException for a pair already present; in
            // that case both parts were already listed, so the lists stay as they were.
            base.Add(CreateKey(key1, key2), value);
        }

        public bool ContainsKey1(TKey1 key1) => m_Key1List.Contains(key1);
        public bool ContainsKey2(TKey2 key2) => m_Key2List.Contains(key2);
        public bool ContainsKey(TKey1 key1, TKey2 key2) => ContainsKey(CreateKey(key1, key2));

        public TKey1[] GetKey1s() => m_Key1List.ToArray();

        public TKey2[] GetKey2s() => m_Key2List.ToArray();


        /// <summary>
        /// Every key the class stores or looks up is made here, so all keys share the same hash
        /// function and caching flag.
        /// </summary>
        public Dictionary2DKey<TKey1, TKey2> CreateKey(TKey1 key1, TKey2 key2)
        { return new Dictionary2DKey<TKey1, TKey2>(key1, key2, m_GetHashCodeFuncOfKey, m_StoreHashCodeOfKey); }



        /// <summary>
        /// Returns null, not an empty array, for an unlisted part. Otherwise it scans all entries,
        /// so the cost grows with the dictionary, and values come in enumeration order.
        /// </summary>
        public TValue[] GetAllValues(TKey1 key1)
        {
            if (!m_Key1List.Contains(key1))
            {
                return null;
            }

            List<TValue> list = new List<TValue>();
            foreach (KeyValuePair<Dictionary2DKey<TKey1, TKey2>, TValue> entry in this)
            {
                if (entry.Key.Key1.Equals(key1))
                {
                    list.Add(entry.Value);
                }
            }
            return list.ToArray();
        }

        public TValue[] GetAllValues(TKey2 key2)
        {
            if (!m_Key2List.Contains(key2))
            {
                return null;
            }

            List<TValue> list = new List<TValue>();
            foreach (KeyValuePair<Dictionary2DKey<TKey1, TKey2>, TValue> entry in this)
            {
                if (entry.Key.Key2.Equals(key2))
                {
                    list.Add(entry.Value);
                }
            }
            return list.ToArray();
        }

        public new bool Remove(Dictionary2DKey<TKey1, TKey2> key)
        {
            // The scan that takes parts off the lists runs even when no entry was removed.
            bool result = base.Remove(key);

            bool removeKey1 = true;
            bool removeKey2 = true;
            // A part stays listed if any remaining entry still uses it, and the scan stops once
            // both parts are found. Example: with entries (a,1) and (a,2), removing (a,1) keeps a
            // listed and takes 1 off.
            foreach (KeyValuePair<Dictionary2DKey<TKey1, TKey2>, TValue> entry in this)
            {
                if (entry.Key.Key1.Equals(key.Key1))
                {
                    removeKey1 = false;
                }

                if (entry.Key.Key2.Equals(key.Key2))
                {
                    removeKey2 = false;
                }

                if (!removeKey1 && !removeKey2)
                {
                    break;
                }
            }

            if (removeKey1)
            {
                m_Key1List.Remove(key.Key1);
            }
            if (removeKey2)
            {
                m_Key2List.Remove(key.Key2);
            }
            return result;
        }

        public void RemoveAllKeys(TKey1 key1)
        {
            // Matching keys are collected first, because removing from the dictionary while
            // enumerating it would invalidate the enumerator.
            List<Dictionary2DKey<TKey1, TKey2>> list = new List<Dictionary2DKey<TKey1, TKey2>>();
            foreach (KeyValuePair<Dictionary2DKey<TKey1, TKey2>, TValue> entry in this)
            {
                if (entry.Key.Key1.Equals(key1))
                {
                    list.Add(entry.Key);
                }
            }

            foreach (Dictionary2DKey<TKey1, TKey2> current in list)
            {
                base.Remove(current);
                // A second key part that was used only by removed entries is unlisted too.
                if (!Keys.Any(k => k.Key2.Equals(current.Key2)))
                    m_Key2List.Remove(current.Key2);
            }
            // The first part is taken off its list last, even when no entry used it.
            m_Key1List.Remove(key1);
        }

        public void RemoveAllKeys(TKey2 key2)
        {
            // This mirrors RemoveAllKeys(TKey1) with the roles of the two parts swapped, and it
            // also takes key2 off its list at the end even when nothing matched.
            List<Dictionary2DKey<TKey1, TKey2>> list = new List<Dictionary2DKey<TKey1, TKey2>>();
            foreach (KeyValuePair<Dictionary2DKey<TKey1, TKey2>, TValue> entry in this)
            {
                if (entry.Key.Key2.Equals(key2))
                {
                    list.Add(entry.Key);
                }
            }
            foreach (Dictionary2DKey<TKey1, TKey2> current in list)
            {
                base.Remove(current);
                // A first key part that was used only by removed entries is unlisted too.
                if (!Keys.Any(k => k.Key1.Equals(current.Key1)))
                    m_Key1List.Remove(current.Key1);
            }
            m_Key2List.Remove(key2);
        }
    }
}
