/*
 * Shows the toll for the config's tier and, when Pay is pressed, spends its cost from the player's
 * purchasables before confirming the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityCore.Service.Popup.Popups;
using UnityCore.Service.Popup.Config;
using System.Linq;
using StoryCore.Model;
using StoryCore.Service.Popup.Config;
using StoryCore.Event;
using StoryCore.State;
using UnityCore;
using UnityCore.Service.Event;

namespace StoryCore.Component.UI.Popup
{
	// ------------------------------------------------------------------------
	/// Component of the tollbooth popup
	// ------------------------------------------------------------------------
	public class TollboothPopup : AbstractPopup<TollboothPopupConfig>
	{
		/// Purchase item
		private const string PURCHASE_ITEM = "tollbooth";

		[SerializeField]
		private Text ticketCost;

		private SCGameConfig.TollboothConfig.Toll toll;

		public override void Setup(PopupConfig config)
		{
			base.Setup(config);

			// Single throws unless exactly one toll's tier, turned into a string, equals
			// Config.Tier.
			this.toll = SCGameConfig.Get().tollbooth.tolls
				.Where(toll => toll.tier.ToString() == this.Config.Tier)
				.Single();

			ticketCost.text = this.toll.ticketCost.ToString();

			// Constructing TollboothEvent also increments the player's tollboothsReached
			// statistic.
			GlobalState.Get<IEventService>().Dispatch<TollboothEvent>(new TollboothEvent());
		}

		public void Pay()
		{
			// Affirmative is passed as the callback for after the cost has been spent.
			SCUser.Get().purchasables.SpendOrShowStore(this.toll.ticketCost, this.toll.gemCost, PURCHASE_ITEM, this.Affirmative);
		}
	}
}
