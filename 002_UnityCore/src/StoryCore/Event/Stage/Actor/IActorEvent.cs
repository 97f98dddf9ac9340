/*
 * A game event that also carries the name of the actor it concerns.
 */
namespace StoryCore.Event.Stage.Actor
{
	using UnityCore.Event;

	public interface IActorEvent : IGameEvent
	{
		string ActorName { get; }
	}
}
