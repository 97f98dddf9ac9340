/*
 * Wraps a Dictionary so that reading a missing key through the indexer calls the allocator with
 * that key, stores the result and returns it; the other members pass straight to the inner
 * dictionary. TryGetValue and Contains read through the indexer, so they also insert entries,
 * while ContainsKey and both Remove overloads never do.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityCore.Model.Data
{
    public class DefaultDictionary<K, V> : IDictionary<K, V>
    {
        public delegate V Allocator(K key);

        private readonly Allocator allocator;
        private readonly Dictionary<K, V> items = new Dictionary<K, V>();

        public DefaultDictionary(Allocator allocator)
        {
            this.allocator = allocator;
        }

        public ICollection<K> Keys
        {
            get { return items.Keys; }
        }

        public ICollection<V> Values
        {
            get { return items.Values; }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public V this[K key]
        {
            get
            {
                if (!items.ContainsKey(key))
                {
                    // Example: with an allocator k => 0, reading d["a"] on an empty map stores
                    // ("a", 0), returns 0 and raises Count to 1.
                    Add(key, allocator(key));
                }

                return items[key];
            }

            // The setter inserts or overwrites without calling the allocator.
            set { items[key] = value; }
        }

        public void Add(K key, V value)
        {
            // Throws on a duplicate key, as Dictionary.Add does.
            items.Add(key, value);
        }

        public bool ContainsKey(K key)
        {
            return items.ContainsKey(key);
        }

        public bool Remove(K key)
        {
            return items.Remove(key);
        }

        /// <summary>
        /// Always returns true, because a missing key is filled through the indexer and exists
        /// afterwards.
        /// </summary>
        public bool TryGetValue(K key, out V value)
        {
            if (!items.TryGetValue(key, out value))
            {
                value = this[key];
            }

            return true;
        }

        public void Add(KeyValuePair<K, V> item)
        {
            items.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            items.Clear();
        }

        public bool Contains(KeyValuePair<K, V> item)
        {
            // Reading through the indexer inserts an allocated value for a missing key, so a
            // missing key still matches if item.Value equals that allocated value.
            return Equals(this[item.Key], item.Value);
        }

        /// <summary>
        /// A null array does nothing; pairs are copied from arrayIndex onward, and any that do not
        /// fit are skipped.
        /// </summary>
        public void CopyTo(KeyValuePair<K, V>[] array, int arrayIndex)
        {
            if (array != null)
            {
                int index = arrayIndex;

                foreach (KeyValuePair<K, V> pair in items)
                {
                    if (index < array.Length)
                    {
                        array[index++] = pair;
                    }
                }
            }
        }

        public bool Remove(KeyValuePair<K, V> item)
        {
            V val;
            // Removes only when the key exists and its stored value equals item.Value; unlike
            // Contains, it never allocates.
            return items.TryGetValue(item.Key, out val) &&
                   Equals(val, item.Value) &&
                   items.Remove(item.Key);
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
