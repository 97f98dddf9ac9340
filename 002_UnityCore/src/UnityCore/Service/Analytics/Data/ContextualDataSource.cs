/*
 * Supplies amount, item_id, bundle_id and currency_cd, each read through a small event interface,
 * so any event type that implements the matching interface can fill that key.
 */
using UnityCore.Service.Analytics.Data;
using UnityCore.Service.Analytics.Events;
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Data
{
    public class ContextualDataSource : AnalyticsDataSource
    {
        private const string AMOUNT = "amount";
        private const string ITEM_ID = "item_id";
        private const string BUNDLE_ID = "bundle_id";
        private const string CURRENCY = "currency_cd";

        /// <summary>
        /// The event passed in must implement IAmountEvent, or the reflective call fails; the same
        /// holds for each provider below with its own interface.
        /// </summary>
        [DataProvider(AMOUNT)]
        private object Amount (IAmountEvent gameEvent)
        {
            return gameEvent.Amount;
        }

        [DataProvider(ITEM_ID)]
        private object ItemID (IItemIDEvent gameEvent)
        {
            return gameEvent.ItemID;
        }

        [DataProvider(BUNDLE_ID)]
        private object BundleID (IBundleIDEvent gameEvent)
        {
            return gameEvent.BundleID;
        }

        [DataProvider(CURRENCY)]
        private object Currency (ICurrencyEvent gameEvent)
        {
            return gameEvent.Currency;
        }
    }
}
