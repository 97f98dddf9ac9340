/*
 * Reports the player's two currency balances for analytics. The hard-currency key reads the
 * tickets quantity and the soft-currency key reads the gems quantity, both from current user state
 * whatever event is passed.
 */
using System;
using StoryCore.State;
using UnityCore.Event;
using UnityCore.Service.Analytics.Data;

namespace StoryCore.Service.Analytics.Data {
	public class CurrencyDataSource : AnalyticsDataSource {
		private const String HARD_CURRENCY_BALANCE = "hc_bal";
		private const String SOFT_CURRENCY_BALANCE = "sc_bal";

		[DataProvider(HARD_CURRENCY_BALANCE)]
		private Object HardCurrencyBalance(IGameEvent gameEvent) {
			return SCUser.Get().purchasables.tickets.quantity;
		}

		[DataProvider(SOFT_CURRENCY_BALANCE)]
		private Object SoftCurrencyBalance(IGameEvent gameEvent) {
			return SCUser.Get().purchasables.gems.quantity;
		}
	}
}
