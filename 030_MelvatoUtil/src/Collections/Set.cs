using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Melvato.Util.Collections
{
    /// <summary>
    /// List that holds each item once: adding an item already held does nothing. Items keep the order
    /// in which they were first added.
    /// </summary>
    public class Set<T> : Collection<T>
    {
        public Set()
        {
        }

        public Set(IEnumerable<T> collection)
        {
            AddRange(collection);
        }

        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
            {
                return;
            }
            foreach (T item in collection)
            {
                Add(item);
            }
        }

        public T[] ToArray()
        {
            T[] array = new T[Count];
            CopyTo(array, 0);
            return array;
        }

        protected override void InsertItem(int index, T item)
        {
            if (!Contains(item))
            {
                base.InsertItem(index, item);
            }
        }

        protected override void SetItem(int index, T item)
        {
            int existing = IndexOf(item);
            if (existing < 0 || existing == index)
            {
                base.SetItem(index, item);
            }
        }
    }
}
