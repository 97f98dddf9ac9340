/*
 * Click event subtype for store clicks, with the same popup and identifier.
 */
using UnityCore.Service.Popup.Popups;

namespace UnityCore.Service.Popup.Events
{
	public class StoreClickEvent : PopupClickEvent
	{
		public StoreClickEvent(IPopup popup, string identifier) : base(popup, identifier) {}
	}
}
