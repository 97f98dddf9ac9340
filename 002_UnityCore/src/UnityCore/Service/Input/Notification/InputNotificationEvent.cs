/*
 * Sends a request to add or remove an input listener for one handler type through the event
 * service. Add<T> and Remove<T> take the handler type from T and pass it to Dispatch.
 */
using System;
using UnityCore.Service.Event;
using UnityCore.Service.Input.Handlers;

namespace UnityCore.Service.Input.Notification
{
	public sealed class InputNotificationEvent : UnityCore.Event.IGameEvent
	{
		public enum ListenerOperation
		{
			Add,
			Remove
		}

		public InputNotificationEvent()
		{ }

		public Type HandlerType { get; private set; }

		public IInputListener Listener { get; private set; }

		public ListenerOperation Operation { get; private set; }

		public static void Add<T>(IInputListener listener) where T : IInputHandler
		{
			Dispatch(typeof(T), listener, ListenerOperation.Add);
		}

		public static void Remove<T>(IInputListener listener) where T : IInputHandler
		{

			Dispatch(typeof(T), listener, ListenerOperation.Remove);
		}

		/// <summary>
		/// The instance comes from the event service pool and is not constructed here. All three
		/// properties are set before DispatchPooled, so no value from an earlier use survives.
		/// </summary>
		private static void Dispatch(Type handlerType, IInputListener listener, ListenerOperation operation)
		{
			IEventService eventService = GlobalState.Get<IEventService>();
			InputNotificationEvent notification = eventService.GetPooledEvent<InputNotificationEvent>();
			notification.HandlerType = handlerType;
			notification.Listener = listener;
			notification.Operation = operation;

			eventService.DispatchPooled(notification);
		}
	}
}
