using System;
using System.Collections.Generic;
using UnityCore.Model;

namespace UnityCore.State {
	/// <summary>
	/// Reads and writes one section of a state dictionary: the entry under Key, itself a
	/// dictionary. Child handlers are built on this handler's section and pass their changes up
	/// through a listener.
	/// </summary>
	public abstract class StateHandler : Observable {

		private string key;

		protected IDictionary<string, object> state;

		protected StateHandler() {
		}

		/// <summary>
		/// Unless set or overridden there is no section: the handler works on the whole dictionary
		/// it is set up on, as BaseUser does on the client's state.
		/// </summary>
		public virtual string Key {
			get { return key; }
			set { key = value; }
		}

		/// <summary>
		/// Takes the section under Key from topLevelState, adding an empty one when there is none.
		/// </summary>
		public virtual void Setup(IDictionary<string, object> topLevelState) {
			if (Key == null) {
				state = topLevelState;
				return;
			}
			if (!topLevelState.ContainsKey(Key)) {
				topLevelState[Key] = new Dictionary<string, object>();
			}
			state = (IDictionary<string, object>)topLevelState[Key];
		}

		/// <summary>
		/// State that has been through JSON holds whole numbers as long, so a stored value of
		/// another type is converted to T.
		/// </summary>
		public T GetValue<T>(string key, T defaultValue) {
			object value;
			if (!state.TryGetValue(key, out value) || value == null) {
				return defaultValue;
			}
			if (value is T) {
				return (T)value;
			}
			return (T)Convert.ChangeType(value, typeof(T));
		}

		public void SetValue<T>(string key, T value) {
			SetValue<T>(key, (object)value);
		}

		/// <summary>
		/// Stores the value and notifies this handler's listeners.
		/// </summary>
		protected virtual void SetValue<T>(string key, object value) {
			state[key] = (T)value;
			NotifyListeners();
		}

		/// <summary>
		/// Builds a child on a dictionary of its own rather than on this state, for handlers that
		/// keep their state on the device.
		/// </summary>
		protected virtual T BuildStateHandler<T>() where T : StateHandler, new() {
			return BuildStateHandler<T>(new Dictionary<string, object>());
		}

		/// <summary>
		/// A change in the child notifies this handler's listeners.
		/// </summary>
		protected virtual T BuildStateHandler<T>(IDictionary<string, object> topLevelState) where T : StateHandler, new() {
			return BuildStateHandlerWithCallback<T>(topLevelState, NotifyListenersCallback);
		}

		protected T BuildStateHandlerWithCallback<T>(IDictionary<string, object> topLevelState, Action<Observable> callback) where T : StateHandler, new() {
			T stateHandler = new T();
			stateHandler.Setup(topLevelState);
			stateHandler.AddListener(callback);
			return stateHandler;
		}

		protected T BuildStateHandlerWithKeyAndCallback<T>(string key, IDictionary<string, object> topLevelState, Action<Observable> callback) where T : StateHandler, new() {
			T stateHandler = new T();
			stateHandler.Key = key;
			stateHandler.Setup(topLevelState);
			stateHandler.AddListener(callback);
			return stateHandler;
		}

		protected virtual void NotifyListenersCallback(Observable target) {
			NotifyListeners();
		}
	}
}
