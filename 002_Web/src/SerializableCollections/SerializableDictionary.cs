/*
 * Keeps each entry as a key in keys_ and a value in values_ at the same index. Every lookup finds
 * that index with IndexOf over keys_ and then reads values_. Add, Remove and Clear therefore
 * change both lists together. Enumeration pairs keys_[i] with values_[i], and Contains, CopyTo and
 * the pair Remove build on that or on TryGetValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SerializableCollections
{
    /// <summary>
    /// A dictionary that JsonUtility can save: its entries live in two serialized lists, keys_ and
    /// values_, at the same index. Lookups walk the keys, which suits the small caches that use it.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// keys_ and values_ must stay the same length and aligned. Add is what keeps each key
        /// unique.
        /// </summary>
        [SerializeField]
        private List<TKey> keys_ = new List<TKey>();
        [SerializeField]
        private List<TValue> values_ = new List<TValue>();

        public TValue this[TKey key]
        {
            get
            {
                int index = keys_.IndexOf(key);
                // A missing key throws, with the key's text as the message.
                if (index < 0) throw new KeyNotFoundException(Convert.ToString(key));
                return values_[index];
            }
            set
            {
                int index = keys_.IndexOf(key);
                if (index < 0) {
                    // Unlike the getter, the setter adds a missing key instead of throwing.
                    Add(key, value);
                } else {
                    values_[index] = value;
                }
            }
        }

        /// <summary>
        /// Read-only views over the live lists: they show later changes but reject edits.
        /// </summary>
        public ICollection<TKey> Keys { get { return keys_.AsReadOnly(); } }
        public ICollection<TValue> Values { get { return values_.AsReadOnly(); } }
        public int Count { get { return keys_.Count; } }
        public bool IsReadOnly { get { return false; } }

        public void Add(TKey key, TValue value)
        {
            // Duplicates are found with the key type's default equality, so two equal strings
            // clash even if they are different objects.
            if (keys_.Contains(key)) throw new ArgumentException("An item with the same key has already been added: " + key);
            keys_.Add(key);
            values_.Add(value);
        }

        public bool ContainsKey(TKey key)
        {
            return keys_.Contains(key);
        }

        public bool ContainsValue(TValue value)
        {
            return values_.Contains(value);
        }

        public bool Remove(TKey key)
        {
            int index = keys_.IndexOf(key);
            if (index < 0) return false;
            // Removing at the same index in both lists keeps them aligned; later entries shift
            // down by one.
            keys_.RemoveAt(index);
            values_.RemoveAt(index);
            return true;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            int index = keys_.IndexOf(key);
            // A missing key gives default(TValue), such as 0 for int or null for a class, and
            // returns false.
            value = index < 0 ? default(TValue) : values_[index];
            return index >= 0;
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            keys_.Clear();
            values_.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            TValue value;
            // Both the key and the value must match; a present key holding another value gives
            // false.
            return TryGetValue(item.Key, out value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // The array needs Count free slots from arrayIndex; with fewer, the copy stops partway
            // with IndexOutOfRangeException.
            foreach (var pair in this) array[arrayIndex++] = pair;
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // Contains runs first, so a pair whose value differs leaves the entry in place.
            return Contains(item) && Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Entries come in insertion order, since Add appends and Remove closes the gap.
            for (int i = 0; i < keys_.Count; i++) {
                yield return new KeyValuePair<TKey, TValue>(keys_[i], values_[i]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
