/*
 * Dictionary-backed cache that fills itself lazily: Get returns a stored value, or, when
 * OnMissingKey is set, builds one for a missing key, stores it and returns it.
 */
using System;
using System.Collections.Generic;

namespace UnityCore.Utilities.Cache {
	public sealed class ObjectCache<KeyType, ValueType> {
		public delegate ValueType CreateCallback(KeyType key);

		private readonly Dictionary<KeyType, ValueType> items = new Dictionary<KeyType, ValueType>();

		public ObjectCache<KeyType, ValueType>.CreateCallback OnMissingKey { get; set; }

		public void Clear() {
			this.items.Clear();
		}

		public Boolean Contains(KeyType key) {
			return this.items.ContainsKey(key);
		}

		/// <summary>
		/// Adding a key that is already present throws ArgumentException.
		/// </summary>
		public void Add(KeyType key, ValueType value) {
			this.items.Add(key, value);
		}

		public ValueType Get(KeyType key) {
			if (!this.Contains(key)) {
				if (this.OnMissingKey != null) {
					// Whatever the callback returns is stored, null included, so it runs once per
					// key until Clear; with no callback set, a miss throws KeyNotFoundException.
					this.Add(key, this.OnMissingKey(key));
				} else {
					throw new KeyNotFoundException("Cache does not contain key " + key);
				}
			}

			return this.items[key];
		}
	}
}
