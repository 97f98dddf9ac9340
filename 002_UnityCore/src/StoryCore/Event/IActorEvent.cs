/*
 * Marks game events that belong to one actor, identified by its ActorName string.
 */
using UnityCore.Event;

namespace StoryCore.Event
{
	// ------------------------------------------------------------------------
	/// Actor event interface
	// ------------------------------------------------------------------------
	public interface IActorEvent : IGameEvent
	{
		string ActorName { get; }
	}
}
