/*
 * Opens a subscription popup when Buy is called, choosing by the player's subscribed flag:
 * subscribers get the owned-subscription popup, others the subscription store, and either is
 * enqueued in front.
 */
using UnityEngine;
using UnityCore;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using StoryCore.Service;
using StoryCore.State;

namespace StoryCore.Component.UI
{
	// ------------------------------------------------------------------------
	/// Component of the purchase subscription button
	// ------------------------------------------------------------------------
	public class PurchaseSubscriptions : UnityCoreBehaviour
	{
		/// Popup type of the owned subscription popup
		private const int OWNED_SUBSCRIPTION_POPUP_TYPE = StoryCore.Service.Popup.PopupType.PLAYER_SUBSCRIBED;

		/// Popup type of the subscriptions store
		private const int STORE_SUBSCRIPTIONS_POPUP_TYPE = StoryCore.Service.Popup.PopupType.SUBSCRIPTION_STORE;

		public void Buy()
		{
            PopupConfig popupConfig;
            if(SCUser.Get().subscribed)
            {
                // Subscribers get a plain PopupConfig, while non-subscribers get a
                // GenericPopupConfig; only the type differs otherwise.
                popupConfig = new PopupConfig
                {
                    Type = OWNED_SUBSCRIPTION_POPUP_TYPE
                };
            }
            else
            {
                popupConfig = new GenericPopupConfig
                {
                    Type = STORE_SUBSCRIPTIONS_POPUP_TYPE
                };
            }

			var popupService = GlobalState.Get<IPopupService>();
			// The chosen config is placed at the front of the popup queue.
			popupService.EnqueueInFront(popupConfig);
		}
	}
}
