/*
 * Delivers a game event to its target object.
 */
using UnityCore.Event;

namespace UnityCore.Service.Event.Invocation
{
	public interface Invoker
	{
		object Target { get; }

		void Invoke(IGameEvent gameEvent);
	}

}
