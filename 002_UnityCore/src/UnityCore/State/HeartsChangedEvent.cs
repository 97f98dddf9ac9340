/*
 * Game event carrying the hearts count before and after a change.
 */
using UnityCore.Event;

namespace UnityCore.State {
	public class HeartsChangedEvent :
		IGameEvent {

		public long previous;
		public long current;

		public HeartsChangedEvent(long previous,
			long current) {
			this.previous = previous;
			this.current = current;
		}
	}
}
