/*
 * A shared store service that wraps Storekit on top of Unity IAP. Initialize only subscribes to
 * the GS-initialized event; that handler creates the logger and builds Storekit from every
 * configured SKU, with this manager as its listener. BuySKU either awards at once, on debug builds
 * with fake purchases enabled, or asks Storekit to buy once initialization has succeeded. Storekit
 * callbacks log their result. A successful purchase stamps hasPaid and dispatches
 * PurchaseSuccessEvent. A failed one dispatches PurchaseFailureEvent and queues a popup.
 * Successful initialization refreshes the user's subscribed flag.
 */
using System;
using System.Linq;
using gs;
using gs.log;
using storekit.api;
using storekit.providers.unity;
using UnityCore.Event;
using UnityCore.Model;
using static UnityCore.Model.UnityCoreConfig.StoreConfig;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.Utilities;
using UnityEngine;
using UnityEngine.Purchasing;
using Application = UnityEngine.Application;
using DateTime = UnityCore.Utilities.DateTime;
using Logger = gs.log.Logger;

namespace UnityCore.Service.Store
{
    public class StoreManager : IStoreService, ISharedService, IStorekitListener
    {
        /// <summary>
        /// Null until CreateStorekit runs from the GS-initialized handler.
        /// </summary>
        private Storekit store;
        /// <summary>
        /// Assigned only in InitializeAfterGS, so it is null before the GS-initialized event fires.
        /// </summary>
        private Logger logger;
        /// <summary>
        /// Set only by OnInitializeSuccess; RealBuy starts a purchase only while this is true.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// All real setup is deferred to the GS-initialized handler, where the logger and Storekit
        /// are built.
        /// </summary>
        public void Initialize()
        {
            GlobalState.Get<IEventService>().Persistent.AddEventHandler<GSInitializedEvent>(InitializeAfterGS);
        }

        public void BuySKU(string sku)
        {
            // Fake purchases need both a debug build and the config flag; they skip Storekit
            // entirely and award with a null transaction ID.
            if (Debug.isDebugBuild && UnityCoreConfig.Get().stores.fakePurchasesOnDebugBuild)
            {
                FakeBuy(sku);
            }
            else
            {
                RealBuy(sku);
            }
        }

        /// <summary>
        /// The flag becomes true if any processed subscription that has a receipt is reported
        /// active by Storekit, and false otherwise; the loop stops at the first active one.
        /// </summary>
        public void UpdateSubscriptionStatus()
        {
            bool subscribed = false;

            var subscriptions = store.GetProcessedProducts().Where(product => product.Type == StorekitProductType.Subscription &&
                                                                              product.Receipt != null);
            foreach (StorekitProduct subscription in subscriptions)
            {
                if (store.IsSubscriptionActive(subscription))
                {
                    subscribed = true;
                    break;
                }
            }

            GlobalState.Get<IUserStateService>().subscribed = subscribed;
        }

        /// <summary>
        /// Any exception from Storekit is swallowed. The outcome arrives only through the restore
        /// callbacks below, which just log.
        /// </summary>
        public void RestorePurchases()
        {
            try
            {
                store.RestorePurchases();
            }
            catch (Exception)
            {
            }
        }

        #region event handlers

        /// <summary>
        /// Marks the store as ready for RealBuy and computes the subscription flag from the
        /// products already processed.
        /// </summary>
        public void OnInitializeSuccess()
        {
            logger.Info("OnStorekitInitialized Called.");
            initialized = true;
            UpdateSubscriptionStatus();
        }

        public void OnInitializeFail(string error)
        {
            logger.Error(string.Format("OnInitializeFailed: Reason {0}", error));
            // Only release builds show the error popup; debug builds just log.
            if (!Debug.isDebugBuild)
            {
                ShowGenericPopup("Error", "There was an error initializing InApp Purchasing");
            }
        }

        public void OnPurchaseInitiatedFromStore(StorekitProduct product)
        {
            logger.Info(string.Format("OnPurchaseInitiatedFromStore: Product: {0}", product.ProductId));
        }

        public void OnPurchaseSuccess(StorekitProduct product)
        {
            logger.Info(string.Format("OnPurchaseSuccess: PASS. Product: {0}", product.ProductId));
            // The order ID from the receipt payload becomes the transaction ID carried by
            // PurchaseSuccessEvent.
            AwardPurchase(product.ProductId, product.Receipt.ReceiptObject.PayloadObject.ReceiptData.orderId);
        }

        public void OnPurchaseFail(StorekitProduct product, StorekitPurchaseFailure failureReason, string error)
        {
            string logText = string.Format("OnPurchaseFailed: Product: '{0}', PurchaseFailureReason: {1}",
                product.ProductId,
                failureReason);
            // A user cancellation is logged as info and shows "Action Canceled" / "Your account
            // has not been charged."; any other reason is logged as an error and shows "Purchase
            // Failed" / "Unable to make purchase.".
            bool isUserCancelled = failureReason == StorekitPurchaseFailure.UserCancelled;
            if (isUserCancelled)
            {
                logger.Info(logText);
            }
            else
            {
                logger.Error(logText);
            }

            HandleFailedPurchase(!isUserCancelled ? "Unable to make purchase." : "Your account has not been charged.",
                !isUserCancelled ? "Purchase Failed" : "Action Canceled", failureReason);
        }

        public void OnPurchasesRestoreSuccess()
        {
            logger.Info("OnPurchasesRestoreSuccess: Called.");
        }

        public void OnPurchasesRestoreFail(string error)
        {
            logger.Info("OnPurchasesRestoreFail: " + error);
        }

        #endregion

        #region helper functions

        private void RealBuy(string sku)
        {
            // When not yet initialized, the request is only logged; no failure event or popup is
            // raised.
            string logText = "RealBuy: Not initialized.";
            if (initialized)
            {
                logText = "RealBuy: Purchasing product asychronously: " + sku;
                store.PurchaseProduct(sku, 1);
            }

            logger.Info(logText);
        }

        private void FakeBuy(string sku)
        {
            AwardPurchase(sku, null);
        }

        private void AwardPurchase(string sku, string transactionID)
        {
            // GetStoreItem uses First, so a SKU missing from every configured entry throws here
            // before anything is awarded.
            StoreItem item = GetStoreItem(sku);
            logger.Info("AwardPurchase: Product: " + item.sku);
            // Records the award moment as Unix time.
            GlobalState.Get<IUserStateService>().hasPaid = DateTime.GetUnixTime();

            GlobalState.Get<IEventService>().Dispatch(new PurchaseSuccessEvent(item, transactionID));
        }

        private StoreItem GetStoreItem(string sku)
        {
            // Flattens every entry's SKU list and returns the first item whose sku matches, so a
            // SKU listed under several entries resolves to its first occurrence.
            return GlobalState.Get<IConfigService>()
                .Config.stores.entries.SelectMany(entry => entry.skus).First(item => item.sku == sku);
        }

        private void HandleFailedPurchase(string text, string title = "Purchase Failed",
            StorekitPurchaseFailure reason = StorekitPurchaseFailure.Unknown)
        {
            // The failure event is dispatched first, then a high-priority generic popup is queued
            // with the given title and text.
            GlobalState.Get<IEventService>().Dispatch(new PurchaseFailureEvent(reason));
            ShowGenericPopup(title, text);
        }

        private void ShowGenericPopup(string title, string mainText)
        {
            IPopupService popupService = GlobalState.Get<IPopupService>();
            var popupConfig = new GenericPopupConfig
            {
                title = title,
                mainText = mainText,
                Type = PopupType.GENERIC,
                Priority = PopupPriority.High
            };
            popupService.Enqueue(popupConfig);
        }

        private void InitializeAfterGS(GSInitializedEvent gameEvent)
        {
            GlobalState.Get<IEventService>().RemoveEventHandler<GSInitializedEvent>(InitializeAfterGS);
            // The logger is created here, before Storekit exists, so every Storekit callback has a
            // logger to use.
            logger = GlobalState.GetLogger(GetType());
            CreateStorekit();
        }

        private void CreateStorekit()
        {
            UnityCoreConfig config = GlobalState.Get<IConfigService>().Config;
            // Distinct compares items by the StoreItem type's default equality before each is
            // added to the builder.
            var skus = config.stores.entries.SelectMany(entry => entry.skus).Distinct();
            ConfigurationBuilder builder =
                ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var sku in skus)
            {
                // Each SKU's configured product type is converted to Unity's product type.
                builder.AddProduct(sku.sku, UnityIAPStorekitProvider.StorekitProductTypeEnumToUnity(sku.productType));
            }

            store = new Storekit(new UnityIAPStorekitProvider(builder));
            // The listener is added before Initialize so that the initialization callbacks reach
            // this manager.
            store.AddListener(this);
            store.Initialize();
        }

        #endregion
    }
}
