/*
 * Opens the tickets store when Buy is called, by enqueuing a generic popup of the ticket store
 * type at the front of the popup queue.
 */
using UnityEngine;
using UnityCore;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using StoryCore.Service;

namespace StoryCore.Component.UI
{
	// ------------------------------------------------------------------------
	/// Component of the purchase tickets button
	// ------------------------------------------------------------------------
	public class PurchaseTickets : UnityCoreBehaviour
	{
		/// Popup type of the tickets store
		private const int STORE_TICKETS_POPUP_TYPE = StoryCore.Service.Popup.PopupType.TICKET_STORE;

		public void Buy()
		{
			var popupService = GlobalState.Get<IPopupService>();
			// Only the popup type is set.
			var popupConfig = new GenericPopupConfig { Type = STORE_TICKETS_POPUP_TYPE };
			popupService.EnqueueInFront(popupConfig);
		}
	}
}
