/*
 * Event holding the ticket count before and after an assignment. The current value has already
 * been clamped at zero.
 */
using UnityCore.Event;

namespace StoryCore.State {
	public class TicketsChangedEvent : IGameEvent {
		public long previous;
		public long current;
		
		public TicketsChangedEvent(long previous, long current) {
			this.previous = previous;
			this.current = current;
		}
	}
}
