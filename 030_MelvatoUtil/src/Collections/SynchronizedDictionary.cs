using System.Collections;
using System.Collections.Generic;

namespace Melvato.Util.Collections
{
    /// <summary>
    /// Dictionary whose members lock SyncRoot; callers can lock SyncRoot themselves around several calls.
    /// Enumerating is done on a copy.
    /// </summary>
    public class SynchronizedDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> dictionary;
        private readonly object syncRoot;

        public SynchronizedDictionary() : this(null, new object())
        {
        }

        public SynchronizedDictionary(IEqualityComparer<TKey> comparer) : this(comparer, new object())
        {
        }

        public SynchronizedDictionary(IEqualityComparer<TKey> comparer, object syncRoot)
        {
            this.dictionary = new Dictionary<TKey, TValue>(comparer);
            this.syncRoot = syncRoot;
        }

        public object SyncRoot
        {
            get { return syncRoot; }
        }

        public TValue this[TKey key]
        {
            get { lock (syncRoot) { return dictionary[key]; } }
            set { lock (syncRoot) { dictionary[key] = value; } }
        }

        public ICollection<TKey> Keys
        {
            get { lock (syncRoot) { return new List<TKey>(dictionary.Keys); } }
        }

        public ICollection<TValue> Values
        {
            get { lock (syncRoot) { return new List<TValue>(dictionary.Values); } }
        }

        public int Count
        {
            get { lock (syncRoot) { return dictionary.Count; } }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void Add(TKey key, TValue value)
        {
            lock (syncRoot) { dictionary.Add(key, value); }
        }

        public bool ContainsKey(TKey key)
        {
            lock (syncRoot) { return dictionary.ContainsKey(key); }
        }

        public bool Remove(TKey key)
        {
            lock (syncRoot) { return dictionary.Remove(key); }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (syncRoot) { return dictionary.TryGetValue(key, out value); }
        }

        public void Clear()
        {
            lock (syncRoot) { dictionary.Clear(); }
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            lock (syncRoot) { ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Add(item); }
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            lock (syncRoot) { return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item); }
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            lock (syncRoot) { ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).CopyTo(array, arrayIndex); }
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            lock (syncRoot) { return ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Remove(item); }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            List<KeyValuePair<TKey, TValue>> copy;
            lock (syncRoot) { copy = new List<KeyValuePair<TKey, TValue>>(dictionary); }
            return copy.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
