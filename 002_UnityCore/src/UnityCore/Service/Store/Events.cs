/*
 * Defines the store events sent through the event service. A failure event carries the storekit
 * failure reason. A success event carries the purchased store item and its transaction ID, and
 * exposes amount, currency and bundle ID through analytics interfaces.
 */
using storekit.api;
using UnityCore.Event;
using static UnityCore.Model.UnityCoreConfig.StoreConfig;
using UnityCore.Service.Analytics.Events;

namespace UnityCore.Service.Store
{
    public class PurchaseFailureEvent : IGameEvent
    {
        public StorekitPurchaseFailure failureReason;

        public PurchaseFailureEvent(StorekitPurchaseFailure failureReason)
        {
            this.failureReason = failureReason;
        }
    }

    public class PurchaseSuccessEvent : IGameEvent, IAmountEvent, ICurrencyEvent, IBundleIDEvent
    {
        public StoreItem storeItem;
        /// <summary>
        /// Null when StoreManager's debug fake-buy path awarded the item.
        /// </summary>
        public string transactionID;

        public PurchaseSuccessEvent(StoreItem storeItem, string transactionID)
        {
            this.storeItem = storeItem;
            this.transactionID = transactionID;
        }

        /// <summary>
        /// Amount is the item's quantity and Currency is its type string; for example, 100 coins
        /// gives 100.
        /// </summary>
        public long Amount => storeItem.quantity;
        public string Currency => storeItem.type;
        public string BundleID => UnityEngine.Application.identifier;
    }
}
