using System;
using System.Collections;
using System.Collections.Generic;

namespace DorsaTro.Common.Utils
{
    /// <summary>
    /// Version of IDictionary that doesn't allow writes. Used for returning read-only data structures.
    /// </summary>
    /// <typeparam name="TKey">Key type.</typeparam>
    /// <typeparam name="TValue">Value type.</typeparam>
    public class ReadonlyDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// All reads go straight to this dictionary, so later changes made through it show up here;
        /// nothing is copied.
        /// </summary>
        private readonly IDictionary<TKey, TValue> _wrapped;


        public ReadonlyDictionary(IDictionary<TKey, TValue> wrap)
        {
            // A null argument is not rejected here; the first member call on the view will throw
            // instead.
            _wrapped = wrap;
        }


        #region IDictionary<TKey,TValue> Members
        public void Add(TKey key, TValue value)
        {
            // Every mutator throws rather than ignoring the call, so a write attempt fails loudly
            // instead of being silently lost.
            throw new NotImplementedException("This dictionary instance is read-only. No data modifications are allowed.");
        }

        public bool ContainsKey(TKey key)
        {
            return _wrapped.ContainsKey(key);
        }

        /// <summary>
        /// Returns the wrapped key collection as is, unlike Values, which hands back a copy.
        /// </summary>
        public ICollection<TKey> Keys
        {
            get { return _wrapped.Keys; }
        }

        public bool Remove(TKey key)
        {
            throw new NotImplementedException("This dictionary instance is read-only. No data modifications are allowed.");
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return _wrapped.TryGetValue(key, out value);
        }

        public ICollection<TValue> Values
        {
            get
            {
                // Copies the values into a new list on every call, so a caller changing that list
                // cannot reach the wrapped dictionary.
                ICollection<TValue> res = new List<TValue>(_wrapped.Values);
                return res;
            }
        }

        public TValue this[TKey key]
        {
            get
            {
                return _wrapped[key];
            }
            set
            {
                // The getter stays usable; only assignment through the indexer is refused.
                throw new NotImplementedException("This dictionary instance is read-only. No data modifications are allowed.");
            }
        }
        #endregion


        #region ICollection<KeyValuePair<TKey,TValue>> Members
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            throw new NotImplementedException("This dictionary instance is read-only. No data modifications are allowed.");
        }

        public void Clear()
        {
            throw new NotImplementedException("This dictionary instance is read-only. No data modifications are allowed.");
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return _wrapped.Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            _wrapped.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _wrapped.Count; }
        }

        /// <summary>
        /// Reports read-only so that generic callers can check before they try a write.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            throw new NotImplementedException("This dictionary instance is read-only. No data modifications are allowed.");
        }
        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // The enumerator comes from the wrapped dictionary, so changing that dictionary during
            // enumeration invalidates it as usual.
            return _wrapped.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _wrapped.GetEnumerator();
        }
        #endregion
    }
}
