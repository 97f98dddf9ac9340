/*
 * Reports the product SKU of a store click, taken from the StoreClickEvent's Identifier, alongside
 * the inherited popup type.
 */
using System;
using UnityCore.Service.Analytics.Data;
using UnityCore.Service.Popup.Events;

namespace StoryCore.Service.Analytics.Data {
	public class StoreClickDataSource : PopupDataSource {
		private const String PRODUCT_SKU = "product_sku";

		[DataProvider(PRODUCT_SKU)]
		private Object ProductSKU(StoreClickEvent gameEvent) {
			return gameEvent.Identifier;
		}
	}
}
