using System;
using System.Collections;
using System.Collections.Generic;

namespace Melvato.Util.Collections
{
    /// <summary>
    /// Dictionary that keeps its entries in the order they were added (or inserted).
    /// </summary>
    public class LinkedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, ICollection
    {
        private readonly Dictionary<TKey, TValue> dictionary;
        private readonly List<TKey> order = new List<TKey>();
        private readonly object syncRoot = new object();

        public LinkedDictionary() : this((IEqualityComparer<TKey>)null)
        {
        }

        public LinkedDictionary(IEqualityComparer<TKey> comparer)
        {
            this.dictionary = new Dictionary<TKey, TValue>(comparer);
        }

        public TValue this[TKey key]
        {
            get { return dictionary[key]; }
            set
            {
                if (!dictionary.ContainsKey(key))
                {
                    order.Add(key);
                }
                dictionary[key] = value;
            }
        }

        /// <summary>Keys in order.</summary>
        public ICollection<TKey> Keys
        {
            get { return order.ToArray(); }
        }

        /// <summary>Values in key order.</summary>
        public ICollection<TValue> Values
        {
            get
            {
                List<TValue> values = new List<TValue>(order.Count);
                foreach (TKey key in order)
                {
                    values.Add(dictionary[key]);
                }
                return values;
            }
        }

        public int Count
        {
            get { return order.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return syncRoot; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        public void Add(TKey key, TValue value)
        {
            dictionary.Add(key, value);
            order.Add(key);
        }

        /// <summary>
        /// Adds the entry at the given position of the order.
        /// </summary>
        public void Insert(int index, TKey key, TValue value)
        {
            dictionary.Add(key, value);
            order.Insert(index, key);
        }

        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        public bool Remove(TKey key)
        {
            if (!dictionary.ContainsKey(key))
            {
                return false;
            }
            order.RemoveAt(IndexOf(key));
            return dictionary.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        public void Clear()
        {
            dictionary.Clear();
            order.Clear();
        }

        /// <summary>Position of the key in the order, or -1.</summary>
        public int IndexOf(TKey key)
        {
            IEqualityComparer<TKey> comparer = dictionary.Comparer;
            for (int i = 0; i < order.Count; i++)
            {
                if (comparer.Equals(order[i], key))
                {
                    return i;
                }
            }
            return -1;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            foreach (TKey key in order.ToArray())
            {
                yield return new KeyValuePair<TKey, TValue>(key, dictionary[key]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                array[arrayIndex++] = pair;
            }
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            if (((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item))
            {
                return Remove(item.Key);
            }
            return false;
        }

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                array.SetValue(pair, index++);
            }
        }
    }
}
