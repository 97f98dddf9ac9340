using System;
using UnityCore.Event;

namespace UnityCore.Service.Event
{
	/// <summary>
	/// Adds and removes handlers. A handler is registered for exactly one event class and runs
	/// only for events of that class.
	/// </summary>
	public interface EventRegistry
	{
		void AddEventHandler<T>(Action<T> handler) where T : IGameEvent;
		void AddEventHandler<T>(Action handler) where T : IGameEvent;

		/// <summary>
		/// For event classes known only at run time, such as ones named in data.
		/// </summary>
		void AddEventHandler(Type eventType, Action<IGameEvent> handler);
		void AddEventHandler(Type eventType, Action handler);

		/// <summary>
		/// Removes every registration of this handler for T, wherever it was added.
		/// </summary>
		void RemoveEventHandler<T>(Action<T> handler) where T : IGameEvent;
		void RemoveEventHandler<T>(Action handler) where T : IGameEvent;
		void RemoveEventHandler(Type eventType, Action handler);
	}
}
