/*
 * Keeps idle objects in one queue per key. Get hands out a queued item or builds a new one with
 * the given allocator. Subclasses implement Release by working out an item's key and calling
 * ReturnToPool. Only idle items are held here; items in use are not tracked.
 */
using System;
using System.Collections.Generic;

namespace UnityCore.Utilities.Pool {
	public abstract class BaseObjectPool<KeyType, BaseType> {
		public delegate BaseType Allocator(KeyType key);

		public abstract BaseType DefaultAllocator(KeyType key);

		private readonly Dictionary<KeyType, Queue<BaseType>> items = new Dictionary<KeyType, Queue<BaseType>>();

		public Int32 Count(KeyType key) {
			return this.items.ContainsKey(key) ? this.items[key].Count : 0;
		}

		public void Allocate(KeyType key, Int32 count) {
			Allocate(key, count, new Allocator(DefaultAllocator));
		}

		public void Allocate(KeyType key, Int32 count, Allocator allocator) {
			// Tops the queue up to count idle items, e.g. with 2 queued, Allocate(key, 5) builds
			// and releases 3; nothing is built when the count is already reached.
			for (var i = this.Count(key); i < count; ++i) {
				this.Release(allocator(key));
			}
		}

		public abstract void Release(BaseType item);

		public virtual void Clear() {
			this.items.Clear();
		}

		public BaseType Get(KeyType key) {
			return this.Get(key, new Allocator(this.DefaultAllocator));
		}

		public BaseType Get(KeyType key, Allocator allocator) {
			Queue<BaseType> queue;

			if (this.items.TryGetValue(key, out queue) && queue.Count > 0) {
				return queue.Dequeue();
			} else {
				return allocator(key);
			}
		}

		protected void ReturnToPool(KeyType key, BaseType item) {
			if (!this.items.ContainsKey(key)) {
				this.items.Add(key, new Queue<BaseType>());
			}

			// Releasing an item that is already queued does nothing, so it cannot be handed out
			// twice.
			if (!this.items[key].Contains(item)) {
				this.items[key].Enqueue(item);
			}
		}
	}
}
