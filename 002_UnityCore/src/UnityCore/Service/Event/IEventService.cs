using UnityCore.Event;

namespace UnityCore.Service.Event
{
	/// <summary>
	/// Handlers added here are dropped when a scene loads; handlers added to Persistent stay.
	/// </summary>
	public interface IEventService : EventRegistry, ISharedService
	{
		EventRegistry Persistent { get; }

		/// <summary>
		/// Runs the handlers for the event's own class, even when the event is passed as a base type.
		/// </summary>
		void Dispatch(IGameEvent gameEvent);
		void Dispatch<T>(T gameEvent) where T : IGameEvent;

		/// <summary>
		/// A reused instance: its fields hold whatever the last dispatch set, so set them all.
		/// </summary>
		T GetPooledEvent<T>() where T : IGameEvent;

		/// <summary>
		/// Dispatches, then gives the event back to the pool.
		/// </summary>
		void DispatchPooled(IGameEvent gameEvent);
	}
}
