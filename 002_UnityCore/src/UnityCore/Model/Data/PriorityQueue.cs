/*
 * Keeps items in a list sorted by priority, so Dequeue and Peek always take the front entry.
 * Enqueue scans from the front for the first stored priority that the comparator ranks above the
 * new one and inserts there. Equal priorities therefore keep arrival order. The local two-field
 * Tuple class pairs each item with its priority.
 */
using System;
using System.Collections.Generic;

namespace UnityCore.Model.Data
{
    public class PriorityQueue<T, U>
    {
        private readonly List<Tuple<T, U>> items;
        private readonly Func<U, U, int> comparator;

        /// <summary>
        /// Starts with room for one entry; the list grows as items are enqueued.
        /// </summary>
        public PriorityQueue(Func<U, U, int> comparator) : this(comparator, 1)
        {
        }

        public PriorityQueue(Func<U, U, int> comparator, int capacity)
        {
            items = new List<Tuple<T, U>>(capacity);
            this.comparator = comparator;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// Matches only the same Tuple instance, because this Tuple class does not override Equals.
        /// </summary>
        public bool Contains(Tuple<T, U> item)
        {
            return items.Contains(item);
        }

        public T Dequeue()
        {
            if (items.Count > 0)
            {
                T item = items[0].Item1;
                // Removing index 0 shifts every remaining entry, so each dequeue costs time in
                // proportion to Count.
                items.RemoveAt(0);
                return item;
            }
            throw new InvalidOperationException();
        }

        public void Enqueue(Tuple<T, U> item)
        {
            int i = 0;
            for (int j = items.Count; i < j; i++)
            {
                // Example with comparator a-b and stored priorities 1,3,3,5: adding 3 passes 1, 3
                // and 3, breaks at 5 and is inserted at index 3.
                if (comparator(item.Item2, items[i].Item2) < 0) break;
            }
            items.Insert(i, item);
        }

        public void Enqueue(T item, U priority)
        {
            Enqueue(new Tuple<T, U>(item, priority));
        }

        public T Peek()
        {
            if (items.Count > 0) return items[0].Item1;
            throw new InvalidOperationException();
        }

        public IEnumerator<Tuple<T, U>> GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class Tuple<T1, T2>
    {
        private readonly T1 item1;
        private readonly T2 item2;

        public Tuple(T1 item1, T2 item2)
        {
            this.item1 = item1;
            this.item2 = item2;
        }

        public T1 Item1
        {
            get { return item1; }
        }

        public T2 Item2
        {
            get { return item2; }
        }
    }
}
