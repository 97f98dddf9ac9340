/*
 * Holds one level's numeric results, each stored as a long under its own key with 0 as the read
 * fallback and no range check on write.
 */
namespace UnityCore.State {
	/// <summary>
	/// BaseLevels gives each instance its level number as Key.
	/// </summary>
	public class BaseLevelData : StateHandler {

		public BaseLevelData() {
		}

		public long score {
			get { return GetValue<long>("score", 0); }
			set { SetValue<long>("score", value); }
		}

		public long stars {
			get { return GetValue<long>("stars", 0); }
			set { SetValue<long>("stars", value); }
		}

		public long updatedAt {
			get { return GetValue<long>("updatedAt", 0); }
			set { SetValue<long>("updatedAt", value); }
		}

		public long attempts {
			get { return GetValue<long>("attempts", 0); }
			set { SetValue<long>("attempts", value); }
		}
	}
}
