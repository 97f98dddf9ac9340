/*
 * Hands out stored items one at a time in random order, removing each as it is returned. Every add
 * sets needsShuffle, and the next call to Next shuffles the remaining list in place with
 * Shuffle.FisherYates before taking the front item. Items added midway are therefore mixed in with
 * those still left.
 */
using System;
using System.Collections.Generic;
using UnityCore.Math.Permutations;

namespace UnityCore.Model
{
    /// <summary>
    /// Stores a set of items and returns them in a random order until the set is exhausted.
    /// </summary>
    public sealed class RandomBag<T>
    {
        private bool needsShuffle;
        private readonly List<T> items = new List<T>();

        public RandomBag()
        {
        }

        public RandomBag(IEnumerable<T> items)
        {
            AddRange(items);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public bool Empty
        {
            get { return items.Count == 0; }
        }

        public void Add(T item)
        {
            items.Add(item);
            needsShuffle = true;
        }

        public void Add(T item, int quantity)
        {
            // Copies count separately: Add(x, 3) returns x three times. A quantity of zero or less
            // adds nothing but still sets the flag.
            for (var i = 0; i < quantity; i++)
                items.Add(item);

            needsShuffle = true;
        }

        public void AddRange(IEnumerable<T> items)
        {
            this.items.AddRange(items);
            needsShuffle = true;
        }

        public void Clear()
        {
            // needsShuffle is left as it is; on an empty list Next throws before the flag is read.
            items.Clear();
        }

        public T Next()
        {
            if (items.Count == 0)
                throw new InvalidOperationException("No items remaining in random bag");

            if (needsShuffle)
            {
                Shuffle.FisherYates(items);
                needsShuffle = false;
            }

            var next = items[0];
            items.RemoveAt(0);

            return next;
        }
    }
}
