/*
 * Provides analytics values for monetization events: the ad identifier from a reward event, and
 * the store item's SKU and the transaction id from a successful purchase. Each method's parameter
 * type names the event it reads from.
 */
using System;
using StoryCore.Service.Analytics.Events;
using UnityCore.Service.Analytics.Data;
using UnityCore.Service.Store;

namespace StoryCore.Service.Analytics.Data {
	public class ReceiptDataSource : AnalyticsDataSource {
		private const String ADVERTISEMENT_ID = "ad_id";
		private const String ITEM_SKU = "item_sku";
		private const String STORE_TRANSACTION_ID = "store_transaction_id";

		[DataProvider(ADVERTISEMENT_ID)]
		private Object AdvertisementID(RewardReceivedEvent gameEvent) {
			return gameEvent.AdvertisementID;
		}

		[DataProvider(ITEM_SKU)]
		private Object ItemSKU(PurchaseSuccessEvent gameEvent) {
			return gameEvent.storeItem.sku;
		}

		[DataProvider(STORE_TRANSACTION_ID)]
		private Object StoreTransactionID(PurchaseSuccessEvent gameEvent) {
			return gameEvent.transactionID;
		}
	}
}
