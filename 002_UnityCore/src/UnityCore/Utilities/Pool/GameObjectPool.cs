/*
 * Pools prefab instances, keyed by prefab. The allocated map records which prefab each instance
 * was cloned from, so Release can return it to the right queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityCore.Utilities.Pool {
	public sealed class GameObjectPool : BaseObjectPool<GameObject, GameObject> {
		private readonly Dictionary<GameObject, GameObject> allocated = new Dictionary<GameObject, GameObject>();

		public override GameObject DefaultAllocator(GameObject key) {
			// Create new items using Objects own pools
			var item = UnityEngine.Object.Instantiate(key);
			this.allocated.Add(item, key);
			return item;
		}

		public override void Release(GameObject item) {
			GameObject prefab;
			// Only instances made by DefaultAllocator are in the map, so Release throws for
			// instances from a custom allocator or for those handed out before Clear.
			if (!this.allocated.TryGetValue(item, out prefab)) {
				throw new ArgumentException("Trying to release an item not allocated by this pool.");
			}

			this.ReturnToPool(prefab, item);
		}

		public override void Clear() {
			base.Clear();
			this.allocated.Clear();
		}
	}
}
