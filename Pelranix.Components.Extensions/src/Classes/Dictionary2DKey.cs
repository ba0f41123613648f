/*
 * Pairs two key parts into one value that can serve as a dictionary key. Equality compares both
 * parts with their default comparers, while the hash code comes from a function given at
 * construction, either computed once and cached in the key or computed on each call. The two must
 * agree: equal pairs need equal hash codes.
 */
using System;
using System.Collections.Generic;

namespace Pelranix.Components.Extensions.Classes
{
    [Serializable]
    public struct Dictionary2DKey<TKey1, TKey2> : ICloneable, IEquatable<Dictionary2DKey<TKey1, TKey2>>
    {
        #region [Properties]

        public TKey1 Key1 => m_Key1;

        public TKey2 Key2 => m_Key2;

        /// <summary>
        /// Null until the first GetHashCode call on a caching key; after that, this instance
        /// returns the stored value.
        /// </summary>
        private int? m_StoredHashCode;
        private bool m_StoreHashCode;
        private readonly Func<TKey1, TKey2, int> m_GetHashCodeFunc;

        private TKey1 m_Key1;
        private TKey2 m_Key2;

        #endregion [Properties]

        public Dictionary2DKey(TKey1 key1, TKey2 key2, Func<TKey1, TKey2, int> getHashCode, bool storeHashCode)
        {
            m_GetHashCodeFunc = getHashCode;
            m_StoreHashCode = storeHashCode;
            m_StoredHashCode = null;
            m_Key1 = key1;
            m_Key2 = key2;
        }

        public override string ToString()
        {
            return $"K1:{m_Key1}/K2:{m_Key2}";
        }

        public override bool Equals(object obj)
        {
            return obj is Dictionary2DKey<TKey1, TKey2> && Equals((Dictionary2DKey<TKey1, TKey2>)obj);
        }

        public static bool operator ==(Dictionary2DKey<TKey1, TKey2> op1, Dictionary2DKey<TKey1, TKey2> op2) => op1.Equals(op2);
        public static bool operator !=(Dictionary2DKey<TKey1, TKey2> op1, Dictionary2DKey<TKey1, TKey2> op2) => !op1.Equals(op2);

        /// <summary>
        /// The copy starts with no cached hash code and computes it again on first use.
        /// </summary>
        public object Clone() => new Dictionary2DKey<TKey1, TKey2>(m_Key1, m_Key2, m_GetHashCodeFunc, m_StoreHashCode);

        public bool Equals(Dictionary2DKey<TKey1, TKey2> other)
        {
            // The default comparers also take a null reference-typed key part.
            return EqualityComparer<TKey1>.Default.Equals(other.m_Key1, m_Key1) && EqualityComparer<TKey2>.Default.Equals(other.m_Key2, m_Key2);
        }

        /// <summary>
        /// A null function makes Invoke throw NullReferenceException here, so any dictionary
        /// operation with such a key fails.
        /// </summary>
        public override int GetHashCode()
        {
            if (m_StoreHashCode)
            {
                if (!m_StoredHashCode.HasValue)
                {
                    m_StoredHashCode = m_GetHashCodeFunc.Invoke(m_Key1, m_Key2);
                }

                return m_StoredHashCode.Value;
            }
            return m_GetHashCodeFunc.Invoke(m_Key1, m_Key2);
        }
    }
}
