/*
 * Connects Unity IAP to the storekit provider interface. Initialize hands this object to
 * UnityPurchasing, which calls back OnInitialized with the store controller, or
 * OnInitializeFailed. On success, every product that already has a receipt is validated and stored
 * in processedProducts before initialize success is dispatched. A purchase goes from
 * PurchaseProduct to InitiatePurchase and then to ProcessPurchase or OnPurchaseFailed.
 * ProcessPurchase runs the shared processProduct step, which validates the receipt, builds a
 * StorekitProduct and marks whether it should be tracked, and it dispatches success at most once
 * per order id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using storekit.api;
using storekit.api.receipts;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Product = UnityEngine.Purchasing.Product;

namespace storekit.providers.unity
{
	public class UnityIAPStorekitProvider : StorekitProvider, IStoreListener
	{
		private readonly ConfigurationBuilder builder;
		private IStoreController controller;
		private IExtensionProvider extensions;
		/// <summary>
		/// Order ids already reported as successful; they are held in memory only, so the check
		/// covers this instance's lifetime.
		/// </summary>
		private List<string> dispatchedTransactions = new List<string>();
		/// <summary>
		/// Replaced on each receipt validation, so it holds the results of the latest one.
		/// </summary>
		private List<StorekitReceipt> deviceReceipts = new List<StorekitReceipt>();
		private bool subscriptionAcquired;
		
		public UnityIAPStorekitProvider(ConfigurationBuilder builder)
		{
			this.builder = builder;
		}

		public override void Initialize()
		{
			// controller stays null until OnInitialized runs, so purchases and product queries
			// must wait for that callback.
			UnityPurchasing.Initialize(this, this.builder);
		}

		public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
		{
			this.controller = _controller;
			this.extensions = _extensions;
			
			// Stored products are rebuilt first, so they are in place when initialize success is
			// announced.
			loadPreviousProcessedProducts();
			
			DispatchOnInitializeSuccess();
		}

		private void loadPreviousProcessedProducts()
		{
			// Each call to processProduct overwrites deviceReceipts, so after this loop it holds
			// the last validated product's receipts.
			foreach (var product in this.controller.products.all)
			{
				if(!product.hasReceipt)
					continue;
				try
				{
					StorekitProduct sp = null;
					// A receipt that fails validation, or holds no entry for this product, is
					// logged and skipped, so one bad receipt does not stop initialization.
					processProduct(product, ref sp);
				}
				catch (IAPSecurityException e)
				{
					StorekitProvider.logger.Error("OnInitialized: Failed when validating product receipt: {0}", product.definition.storeSpecificId);
				}
				catch (InvalidOperationException e)
				{
					StorekitProvider.logger.Error("OnInitialized: Failed when validating product receipt: {0}", product.definition.storeSpecificId);
				}
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			DispatchOnInitializeFail("InitializationFailureReason: " + error.ToString());
			StorekitProvider.logger.Error("UnityPurchasing initialization failed.");
		}
		
		public override void PurchaseProduct(string productId, int quantity)
		{
			Product product = this.controller.products.WithID(productId);
            // A missing id or an unavailable product fails at once with ProductUnavailable and a
            // product built from the id alone; Unity IAP is not called.
            if (product != null && product.availableToPurchase)
            {
                this.controller.InitiatePurchase(product);
            }
            else
            {
                DispatchOnPurchaseFail(new StorekitProduct(productId), StorekitPurchaseFailure.ProductUnavailable, null);
            }
		}

		public override void RestorePurchases()
		{
			throw new NotSupportedException("Manual restore purchases only available for iOS.");
		}

		private void processProduct(Product p, ref StorekitProduct sp)
		{
			this.deviceReceipts = this.SynchronizedValidateReceipt(p.receipt);
			// Last throws if no validated receipt matches this product's store id; callers catch
			// that as a failure of this product.
			StorekitReceipt receipt = this.deviceReceipts.Last(q => q.productId == p.definition.storeSpecificId);

			sp = new StorekitProduct(p.metadata.localizedTitle, p.metadata.localizedDescription, p.metadata.isoCurrencyCode, p.metadata.localizedPriceString, p.definition.storeSpecificId, receipt, UnityProductTypeEnumToStorekit(p.definition.type));
			
			//Check subscription availability
			if (sp.Type == StorekitProductType.Subscription)
			{
				// A subscription is tracked only while IsSubscriptionActive reports it as
				// purchased and isAutoRenewalPurchase is false; other types are tracked whenever
				// they have a receipt.
				if(sp.hasReceipt())
					sp.Receipt.shouldTrack = !isAutoRenewalPurchase(sp) && this.IsSubscriptionActive(sp);
			}
			else
			{
				if(sp.hasReceipt())
					sp.Receipt.shouldTrack = true;
			}

			// Any earlier entry with the same store id is removed first, so this method leaves one
			// entry per store id.
			var prev = processedProducts.FirstOrDefault(product => product.ProductId == p.definition.storeSpecificId);
			if (prev != null)
				processedProducts.Remove(prev);
			
			processedProducts.Add(sp);
		}
		
        private bool isAutoRenewalPurchase(StorekitProduct sp)
        {
            return false;
		}

		public override bool IsSubscriptionActive (StorekitProduct product)
		{
			if (!product.hasReceipt())
				return false;
			
			// Reads the receipt data as GooglePlayStorekitData, so receipt data of another type
			// throws InvalidCastException; only purchaseState equal to Purchased counts as active.
			if (((storekit.api.receipts.GooglePlayStorekitReceipt.GooglePlayStorekitData) product.Receipt.ReceiptObject.PayloadObject.ReceiptData).purchaseState ==
				(int) GooglePurchaseState.Purchased)
			{
				return true;
			}	
			return false;
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			StorekitProduct sp = null;
			Product p = e.purchasedProduct;
			
			try
			{
				processProduct(p, ref sp);
				this.analytics.TrackPurchase(sp);
				
				// An order id already in dispatchedTransactions is not dispatched again, so a
				// second ProcessPurchase for the same order sends no success.
				if (!this.dispatchedTransactions.Exists(q => q == sp.Receipt.ReceiptObject.PayloadObject.ReceiptData.orderId))
				{
					if (sp.Type == StorekitProductType.Subscription)
					{
						// An inactive subscription is neither dispatched nor recorded, so a later
						// call with the same order can still dispatch it.
						if(IsSubscriptionActive(sp))
						{
							DispatchOnPurchaseSuccess(sp);
							this.dispatchedTransactions.Add(sp.Receipt.ReceiptObject.PayloadObject.ReceiptData.orderId);
						}
					}
					else
					{
						DispatchOnPurchaseSuccess(sp);
						this.dispatchedTransactions.Add(sp.Receipt.ReceiptObject.PayloadObject.ReceiptData.orderId);
					}
				}
			}
			catch (IAPSecurityException exception)
			{
				// A receipt that fails validation is reported as SignatureInvalid, with a product
				// rebuilt from the store data and no receipt.
				DispatchOnPurchaseFail(new StorekitProduct(p.metadata.localizedTitle, p.metadata.localizedDescription, p.metadata.isoCurrencyCode, p.metadata.localizedPriceString, p.definition.storeSpecificId, receipt: null, type: UnityProductTypeEnumToStorekit(p.definition.type)), StorekitPurchaseFailure.SignatureInvalid, exception.Message);
			}
			catch (Exception exception)
			{
				// Any other failure is reported as Unknown with the message, source and stack
				// trace; this includes a missing receipt entry for the product and an unmapped
				// product type.
				DispatchOnPurchaseFail(new StorekitProduct(p.metadata.localizedTitle, p.metadata.localizedDescription, p.metadata.isoCurrencyCode, p.metadata.localizedPriceString, p.definition.storeSpecificId, receipt: null, type: UnityProductTypeEnumToStorekit(p.definition.type)), StorekitPurchaseFailure.Unknown, exception.Message + " " + exception.Source + " " + exception.StackTrace);
			}

			// Complete is returned on success and failure alike, so Unity IAP does not keep the
			// transaction pending.
			return PurchaseProcessingResult.Complete;
		}

		//Validation Methods

		public List<StorekitReceipt> SynchronizedValidateReceipt(string receipt)
		{
			// The validator is built from the GooglePlayTangle and AppleTangle data and the app
			// identifier; Validate throws IAPSecurityException when the receipt fails validation.
			CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
			IPurchaseReceipt[] results = validator.Validate(receipt);

			List<StorekitReceipt> localDeviceReceipts = new List<StorekitReceipt>();

			foreach (IPurchaseReceipt result in results)
			{
				// Each result is read as a GooglePlayReceipt, and each entry keeps that product id
				// together with the whole raw receipt string.
				GooglePlayReceipt googleReceipt = result as GooglePlayReceipt;

				localDeviceReceipts.Add(new GooglePlayStorekitReceipt(googleReceipt.productID, receipt));
			}

			return localDeviceReceipts;
		}

		public override List<StorekitProduct> GetAllProducts()
		{
			// Products are listed from the store metadata without receipts or validation.
			return controller.products.all.Select(product => new StorekitProduct(product.metadata.localizedTitle, product.metadata.localizedDescription, product.metadata.isoCurrencyCode, product.metadata.localizedPriceString, product.definition.storeSpecificId, null, UnityProductTypeEnumToStorekit(product.definition.type))).ToList();
		}
        
        public void OnPurchaseFailed(Product p, PurchaseFailureReason r)
        {
			DispatchOnPurchaseFail(new StorekitProduct(p.metadata.localizedTitle, p.metadata.localizedDescription, p.metadata.isoCurrencyCode, p.metadata.localizedPriceString, p.definition.storeSpecificId, null, UnityProductTypeEnumToStorekit(p.definition.type)), UnityPurchaseFailureEnumToStorekit(r), null);
		}
		
		public override void ValidateReceipt(string receipt)
		{
			throw new NotImplementedException("Receipt is automatically validated on purchase processing.");
		}
		
		public static ProductType StorekitProductTypeEnumToUnity(StorekitProductType t)
		{
			switch (t)
			{
				case StorekitProductType.Consumable:
					return ProductType.Consumable;
				case StorekitProductType.NonConsumable:
					return ProductType.NonConsumable;
				case StorekitProductType.Subscription:
					return ProductType.Subscription;
				case StorekitProductType.Unknown:
					// Unknown falls back to Consumable; a value outside the enum throws.
					return ProductType.Consumable;
				default:
					throw new ArgumentOutOfRangeException("t", t, null);
			}
		}

		public static StorekitProductType UnityProductTypeEnumToStorekit(ProductType t)
		{
			switch (t)
			{
				case ProductType.Consumable:
					return StorekitProductType.Consumable;
				case ProductType.NonConsumable:
					return StorekitProductType.NonConsumable;
				case ProductType.Subscription:
					return StorekitProductType.Subscription;
				default:
					// Any other Unity product type throws; inside ProcessPurchase that becomes an
					// Unknown failure.
					throw new ArgumentOutOfRangeException("t", t, null);
			}
		}

		public static StorekitPurchaseFailure UnityPurchaseFailureEnumToStorekit(PurchaseFailureReason r)
		{
			switch (r)
			{
				case PurchaseFailureReason.PurchasingUnavailable:
					return StorekitPurchaseFailure.PurchasingUnavailable;
				case PurchaseFailureReason.ExistingPurchasePending:
					return StorekitPurchaseFailure.ExistingPurchasePending;
				case PurchaseFailureReason.ProductUnavailable:
					return StorekitPurchaseFailure.ProductUnavailable;
				case PurchaseFailureReason.SignatureInvalid:
					return StorekitPurchaseFailure.SignatureInvalid;
				case PurchaseFailureReason.UserCancelled:
					return StorekitPurchaseFailure.UserCancelled;
				case PurchaseFailureReason.PaymentDeclined:
					return StorekitPurchaseFailure.PaymentDeclined;
				case PurchaseFailureReason.Unknown:
					return StorekitPurchaseFailure.Unknown;
				// Reasons without a storekit counterpart map to Unknown instead of throwing.
				default:
					return StorekitPurchaseFailure.Unknown;
			}
		}
	}
}
