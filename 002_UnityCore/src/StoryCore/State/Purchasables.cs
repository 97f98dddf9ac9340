/*
 * Persisted wallet of gems and tickets, with the spend-or-buy rule for paid content.
 * SpendOrShowStore charges gems, and tickets unless the user is subscribed, updates spending
 * statistics, reports nonzero charges as item-buy events when an item ID is given, and then runs
 * success. If the user cannot pay, it puts an out-of-currency popup at the front of the queue and
 * success is not run.
 */
using System.Collections.Generic;
using UnityCore.Model;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Service.Sound;
using UnityCore.State;

namespace StoryCore.State {
	public class Purchasables : PersistableStateHandler {

		public Purchasables () : base() { }

		public Gems gems { get; private set; }
		public Tickets tickets { get; private set; }

		public override void Setup(IDictionary<string, object> topLevelState)
		{
			base.Setup(topLevelState);
			// Both child handlers are built after base setup, and through the BuildStateHandler
			// override they save and notify via this handler's callback.
			gems = BuildStateHandler<Gems>(state);
			tickets = BuildStateHandler<Tickets>(state);
		}

		public void SpendOrShowStore(long ticketCost, long gemCost, System.Action success)
		{
			SpendOrShowStore(ticketCost, gemCost, null, success);
		}

		public void SpendOrShowStore(long ticketCost, long gemCost, string item, System.Action success)
		{
			var enoughGems = gemCost <= gems.quantity;
			var enoughTickets = ticketCost <= tickets.quantity;
			var isSubscribed = UnityCore.GlobalState.Get<ISCUserStateService>().subscribed;
			
			// Subscribers skip the ticket check but still need enough gems. For example, with 5
			// gems, a 10-gem cost and a subscription, the gem popup is shown.
			if (enoughTickets || isSubscribed)
			{
				if (enoughGems)
				{
					var statistics = SCUser.Get().statistics;
					gems.quantity -= gemCost;
					statistics.gemsSpent += gemCost;

					if (!isSubscribed)
					{
						tickets.quantity -= ticketCost;
						statistics.ticketsSpent += ticketCost;
						if (ticketCost > 0)
						{
							PlaySoundEvent.Dispatch(StoryCore.Service.Sound.SCSoundType.TICKET_SPEND);
						}
					}

					if (!string.IsNullOrEmpty(item))
					{
						SendAnalytics(gems.Key, gemCost, item);
						// Subscribers report a ticket charge of 0, which SendAnalytics drops.
						SendAnalytics(tickets.Key, isSubscribed ? 0 : ticketCost, item);
					}

					success.Invoke();
					return;
				}
			}

			// If there are enough tickets, or the player is subscribed, gems were the shortfall;
			// else tickets are shown first, even when both are short.
			if (enoughTickets || isSubscribed)
			{
				SpawnOutOfCurrencyPopup(StoryCore.Service.Popup.PopupType.OUT_OF_GEMS, "Gems", gemCost);
			}
			else
			{
				SpawnOutOfCurrencyPopup(StoryCore.Service.Popup.PopupType.OUT_OF_TICKETS, "Tickets", ticketCost);
			}
		}

		protected override T BuildStateHandler<T>(IDictionary<string, object> topLevelState)
		{
			return BuildStateHandlerWithCallback<T>(topLevelState, SaveAndNotifyListenersCallback);
		}

		void SpawnOutOfCurrencyPopup(int type, string currency, long amount)
		{
			// Wording depends on the amount: 3 tickets reads "3 Tickets are required", while 1
			// reads "1 Ticket is required". Zero also takes the singular form.
			var amountText = amount > 1 ? currency + " are" : currency.TrimEnd(new char[] { 's' }) + " is";
			var popupService = UnityCore.GlobalState.Get<IPopupService>();
			var config = new GenericPopupConfig
			{
				Type = type,
				title = string.Format("More {0}?", currency),
				mainText = string.Format("{0} {1} required to continue!", amount, amountText)
			};
			popupService.EnqueueInFront(config);
		}

		void SendAnalytics(string type, long amount, string item)
		{
			if(amount > 0)
			{
				var eventService = UnityCore.GlobalState.Get<IEventService>();
				var gameEvent = new GameItemBuyEvent
				{
					Currency = type,
					Amount = amount,
					ItemID = item
				};
				eventService.Dispatch(gameEvent);
			}
		}
	}
}
