/*
 * Carries no data; PopupManager dispatches it when it finds the queue empty.
 */
using UnityCore.Event;

namespace UnityCore.Service.Popup.Events
{
	public class PopupQueueClearedEvent : IGameEvent
	{
		public PopupQueueClearedEvent() { }
	}
}
