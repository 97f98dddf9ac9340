using System.Collections.Generic;
using UnityCore.Model;
using UnityEngine;

namespace UnityCore.State {
	/// <summary>
	/// Keeps its section on the device: PlayerPrefs holds it as JSON under Key. The saved section
	/// replaces the one in the dictionary it is set up on, and every write saves it again.
	/// </summary>
	public abstract class PersistableStateHandler : StateHandler {

		protected PersistableStateHandler() {
		}

		/// <summary>
		/// Unless set or overridden, the class name without a leading "Base", starting lower case:
		/// BaseSessions and Sessions both use "sessions".
		/// </summary>
		public override string Key {
			get {
				if (base.Key == null) {
					string name = GetType().Name;
					if (name.StartsWith("Base")) {
						name = name.Substring(4);
					}
					base.Key = char.ToLowerInvariant(name[0]) + name.Substring(1);
				}
				return base.Key;
			}
			set { base.Key = value; }
		}

		public override void Setup(IDictionary<string, object> topLevelState) {
			string saved = PlayerPrefs.GetString(Key, string.Empty);
			if (!string.IsNullOrEmpty(saved)) {
				topLevelState[Key] = gs.data.JSON.LaxParse<IDictionary<string, object>>(saved);
			}
			base.Setup(topLevelState);
		}

		protected override void SetValue<T>(string key, object value) {
			state[key] = (T)value;
			SaveAndNotifyListenersCallback(this);
		}

		/// <summary>
		/// Given to child handlers as their listener, so a change inside a child saves this
		/// section too.
		/// </summary>
		protected void SaveAndNotifyListenersCallback(Observable target) {
			PlayerPrefs.SetString(Key, gs.data.JSON.Stringify(state));
			PlayerPrefs.Save();
			NotifyListeners();
		}
	}
}
