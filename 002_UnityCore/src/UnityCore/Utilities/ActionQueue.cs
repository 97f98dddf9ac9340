using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityCore.Utilities
{
    public sealed class ActionQueue<ItemType>
    {
        private readonly Action<ItemType> action = null;
        private readonly List<ItemType> queue = new List<ItemType>();
        private readonly float interval;
        private bool processing;

        public ActionQueue(Action<ItemType> action, float interval)
        {
            this.action = action;
            this.interval = interval;
        }

        public void Add(ItemType item)
        {
            queue.Add(item);
            // Only an Add while no loop runs starts processing; later items join the running
            // loop, even one that has just taken the last item and is waiting out its interval.
            if (!processing)
            {
                processing = true;
                GlobalState.RunCoroutine(ProcessItems());
            }
        }
        public void Remove(ItemType item)
        {
            queue.Remove(item);
        }

        private IEnumerator ProcessItems()
        {
            WaitForSeconds delay = new WaitForSeconds(interval);
            // The first item also waits one full interval before its action runs.
            yield return delay;
            // Items removed before their turn are skipped. The loop ends once the queue empties,
            // and the next Add starts a new one.
            while (0 < queue.Count)
            {
                ItemType item = queue[0];
                queue.RemoveAt(0);
                action.Invoke(item);
                yield return delay;
            }
            processing = false;
        }
    }
}
