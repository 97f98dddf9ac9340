using System;
using System.Collections.Generic;
using UnityCore.Event;
using UnityCore.Service.Event.Invocation;
using UnityCore.Utilities.Pool;
using UnityEngine.SceneManagement;

namespace UnityCore.Service.Event
{
	/// <summary>
	/// Keeps the handlers of each event class in the order they were added. Handlers added through
	/// Persistent are kept when a scene loads; all others are dropped then.
	/// </summary>
	public class EventService : IEventService
	{
		private readonly Dictionary<Type, List<Invoker>> handlers = new Dictionary<Type, List<Invoker>>();
		private readonly HashSet<Invoker> persistentInvokers = new HashSet<Invoker>();
		private readonly ObjectPool<IGameEvent> eventPool = new ObjectPool<IGameEvent>();
		private readonly PersistentRegistry persistent;

		public EventService()
		{
			persistent = new PersistentRegistry(this);
		}

		public EventRegistry Persistent
		{
			get { return persistent; }
		}

		public void Initialize()
		{
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		public void AddEventHandler<T>(Action<T> handler) where T : IGameEvent
		{
			Add(typeof(T), new SpecificInvoker<T> { Handler = handler }, false);
		}

		public void AddEventHandler<T>(Action handler) where T : IGameEvent
		{
			Add(typeof(T), new ParameterlessInvoker { Handler = handler }, false);
		}

		public void AddEventHandler(Type eventType, Action<IGameEvent> handler)
		{
			Add(eventType, new SpecificInvoker<IGameEvent> { Handler = handler }, false);
		}

		public void AddEventHandler(Type eventType, Action handler)
		{
			Add(eventType, new ParameterlessInvoker { Handler = handler }, false);
		}

		public void RemoveEventHandler<T>(Action<T> handler) where T : IGameEvent
		{
			Remove(typeof(T), handler);
		}

		public void RemoveEventHandler<T>(Action handler) where T : IGameEvent
		{
			Remove(typeof(T), handler);
		}

		public void RemoveEventHandler(Type eventType, Action handler)
		{
			Remove(eventType, handler);
		}

		public void Dispatch<T>(T gameEvent) where T : IGameEvent
		{
			Dispatch((IGameEvent)gameEvent);
		}

		public void Dispatch(IGameEvent gameEvent)
		{
			List<Invoker> invokers;
			if (!handlers.TryGetValue(gameEvent.GetType(), out invokers))
			{
				return;
			}

			// Runs over a copy, so handlers may add or remove handlers. A handler removed by an
			// earlier one does not run; one added during the dispatch waits for the next event.
			foreach (Invoker invoker in invokers.ToArray())
			{
				if (invokers.Contains(invoker))
				{
					invoker.Invoke(gameEvent);
				}
			}
		}

		public T GetPooledEvent<T>() where T : IGameEvent
		{
			return eventPool.Get<T>();
		}

		public void DispatchPooled(IGameEvent gameEvent)
		{
			Dispatch(gameEvent);

			// Released only after every handler ran, so a pooled event of the same class
			// dispatched from a handler gets another instance.
			eventPool.Release(gameEvent);
		}

		private void Add(Type eventType, Invoker invoker, bool keepAcrossScenes)
		{
			List<Invoker> invokers;
			if (!handlers.TryGetValue(eventType, out invokers))
			{
				invokers = new List<Invoker>();
				handlers[eventType] = invokers;
			}

			invokers.Add(invoker);
			if (keepAcrossScenes)
			{
				persistentInvokers.Add(invoker);
			}
		}

		private void Remove(Type eventType, Delegate handler)
		{
			List<Invoker> invokers;
			if (handlers.TryGetValue(eventType, out invokers))
			{
				foreach (Invoker invoker in invokers.FindAll(registered => registered.Target.Equals(handler)))
				{
					invokers.Remove(invoker);
					persistentInvokers.Remove(invoker);
				}
			}
		}

		private void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
		{
			foreach (List<Invoker> invokers in handlers.Values)
			{
				invokers.RemoveAll(invoker => !persistentInvokers.Contains(invoker));
			}
		}

		/// <summary>
		/// Adds to the service's own handlers, marked to survive scene loads. Removing goes through
		/// the service, so either one removes a handler added here.
		/// </summary>
		private sealed class PersistentRegistry : EventRegistry
		{
			private readonly EventService service;

			public PersistentRegistry(EventService service)
			{
				this.service = service;
			}

			public void AddEventHandler<T>(Action<T> handler) where T : IGameEvent
			{
				service.Add(typeof(T), new SpecificInvoker<T> { Handler = handler }, true);
			}

			public void AddEventHandler<T>(Action handler) where T : IGameEvent
			{
				service.Add(typeof(T), new ParameterlessInvoker { Handler = handler }, true);
			}

			public void AddEventHandler(Type eventType, Action<IGameEvent> handler)
			{
				service.Add(eventType, new SpecificInvoker<IGameEvent> { Handler = handler }, true);
			}

			public void AddEventHandler(Type eventType, Action handler)
			{
				service.Add(eventType, new ParameterlessInvoker { Handler = handler }, true);
			}

			public void RemoveEventHandler<T>(Action<T> handler) where T : IGameEvent
			{
				service.RemoveEventHandler<T>(handler);
			}

			public void RemoveEventHandler<T>(Action handler) where T : IGameEvent
			{
				service.RemoveEventHandler<T>(handler);
			}

			public void RemoveEventHandler(Type eventType, Action handler)
			{
				service.RemoveEventHandler(eventType, handler);
			}
		}
	}
}
