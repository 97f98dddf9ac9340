/*
 * Stores callbacks and, on NotifyListeners, calls each with this instance in the order they were
 * added; a delegate added twice is called twice.
 */
using System;
using System.Collections.Generic;

namespace UnityCore.Model
{
    public class Observable
    {
        private readonly List<Action<Observable>> listeners = new List<Action<Observable>>();

        public void AddListener(Action<Observable> action)
        {
            listeners.Add(action);
        }

        public void RemoveListener(Action<Observable> action)
        {
            // Remove drops only the first matching delegate, so a twice-added one needs two
            // removals.
            if (listeners.Contains(action))
                listeners.Remove(action);
        }

        public void NotifyListeners()
        {
            foreach (Action<Observable> action in listeners)
                action(this);
        }
    }
}
