using UnityCore.Model;

namespace UnityCore.State {
	public class BaseTutorials : PersistableStateHandler {

		public BaseTutorials() {
		}

		/// <summary>
		/// The tutorial name itself is the key. Unknown names read as not completed.
		/// </summary>
		public bool HasCompleted(string tutorialName) {
			return GetValue<bool>(tutorialName, false);
		}

		/// <summary>
		/// Only sets completion. Nothing here clears it.
		/// </summary>
		public void MarkCompleted(string tutorialName) {
			SetValue<bool>(tutorialName, true);
		}
	}
}
