/*
 * Empty game event whose type alone carries the signal.
 */
using UnityCore.Event;

namespace UnityCore.State {
	public sealed class FinishUserStateChangeEvent :
		IGameEvent {
		public FinishUserStateChangeEvent() {
		}
	}
}
