/*
 * Enqueued-event subtype, dispatched when a failed ping replaces a queued config.
 */
using UnityCore.Service.Popup.Config;

namespace UnityCore.Service.Popup.Events
{
	public class PopupSkippedEvent : PopupEnqueuedEvent {
		public PopupSkippedEvent(PopupConfig config) : base(config) {}
	}
}
