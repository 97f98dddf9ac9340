/*
 * Popup event for a popup that has been displayed.
 */
using UnityCore.Service.Popup.Popups;

namespace UnityCore.Service.Popup.Events
{
	public class PopupDisplayedEvent : BasePopupEvent {
		public PopupDisplayedEvent(IPopup popup) : base(popup) {}
	}
}
