/*
 * Dispatched by PopupManager when a config is newly added to the queue.
 */
using UnityCore.Service.Popup.Config;

namespace UnityCore.Service.Popup.Events
{
	public class PopupEnqueuedEvent : BasePopupConfigEvent
	{
		public PopupEnqueuedEvent(PopupConfig config) : base(config) {}
	}
}
