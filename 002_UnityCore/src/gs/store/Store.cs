/*
 * Declares a store of named values with initialization and storage-level events, optional bool
 * callbacks for set and delete, plus Commit and Clear.
 */
using System;

namespace gs.store {
	public interface Store {

		event EventHandler OnStorageLow;

		event EventHandler OnStorageAvailable;

		event EventHandler OnStorageInitialized;

		bool Initialized { get; }

		bool HasValue(string name);

		object GetValue(string name);

		void SetValue(string name, object value, Action<bool> callback = null);

		void DelValue(string name, Action<bool> callback = null);

		void Commit();

		void Clear();

	}
}
