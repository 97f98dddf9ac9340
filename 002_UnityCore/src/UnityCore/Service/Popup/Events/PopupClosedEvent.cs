/*
 * Raised for a closed popup; PopupManager handles it to advance the queue.
 */
using UnityCore.Service.Popup.Popups;

namespace UnityCore.Service.Popup.Events
{
	public class PopupClosedEvent : BasePopupEvent
	{
		public PopupClosedEvent(IPopup popup) : base(popup) { }
	}
}
