/*
 * Opens the gems store when Buy is called, by enqueuing a generic popup of the default store type
 * in front of the popup queue.
 */
using UnityEngine;
using UnityCore;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using StoryCore.State;

namespace StoryCore.Component.UI
{
	// ------------------------------------------------------------------------
	/// Component of the purchase gems button
	// ------------------------------------------------------------------------
	public class PurchaseGems : UnityCoreBehaviour
	{
		/// Popup type of the gems store
		private const int STORE_GEMS_POPUP_TYPE = UnityCore.Service.Popup.PopupType.DEFAULT_STORE;

		public void Buy()
		{
			var popupService = GlobalState.Get<IPopupService>();
			// Only the popup type is set; no title or text is supplied.
			var popupConfig = new GenericPopupConfig { Type = STORE_GEMS_POPUP_TYPE };
			popupService.EnqueueInFront(popupConfig);
		}
	}
}
