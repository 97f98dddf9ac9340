using UnityCore.Event;

namespace StoryCore.Event
{
	// ------------------------------------------------------------------------
	/// Event thrown when the user attempts to give input while blocked
	// ------------------------------------------------------------------------
	public class InputWhileBlockedEvent : IGameEvent
	{
	}
}
