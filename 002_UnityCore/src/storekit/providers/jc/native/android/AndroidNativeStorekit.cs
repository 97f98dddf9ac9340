/*
 * A hidden Unity component that drives a Java storekit class through AndroidJavaObject. Initialize
 * must run before any other call: it stores the dispatcher, creates its own analytics tracker,
 * joins the product IDs into one comma-separated string and starts the native object. NativeEvent
 * parses JSON into a NativeMessage, then updates the product list or forwards the event to the
 * dispatcher. A subscription counts as active when the product has a receipt; validation and
 * manual restore throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using storekit.api;
using UnityEngine;

namespace storekit.providers.jc.native.android
{
	/// <summary>
	/// Encapsulates the native Android Storekit implementation.
	/// </summary>
	public class AndroidNativeStorekit : MonoBehaviour, INativeStorekit
	{
		/// <summary>
		/// Fully qualified class name of the native Storekit component.
		/// </summary>
		private const string ANDROID_STOREKIT_CLASS = "com.velvovik.android.Storekit";

		/// <summary>
		/// Instance of the underlying native Storekit component.
		/// </summary>
		private AndroidJavaObject nativeObject;

		private StorekitEventDispatcher eventDispatcher;

		private StorekitAnalytics analytics;

        private List<StorekitProduct> products = new List<StorekitProduct>();

        public void Initialize(StorekitEventDispatcher eventDispatcher, IDictionary<string, int> products, string licenseKey = null)
        {
            this.eventDispatcher = eventDispatcher;

            analytics = new StorekitAnalytics();

            // Hides this component and keeps it out of scene saving, matching the flags the
            // provider sets on its GameObject.
            hideFlags = HideFlags.HideAndDontSave;

            // Only the dictionary keys are sent. Example: keys a and b build "a,b,", and the
            // trailing comma is then cut to give "a,b".
            string skus = String.Empty;
            foreach (var product in products)
            {
                skus += product.Key + ",";
            }

            // With no products skus is empty and Remove(-1) throws, so at least one product is
            // required.
            skus = skus.Remove(skus.Length - 1);

            nativeObject = new AndroidJavaObject(ANDROID_STOREKIT_CLASS);
            nativeObject.Call("initialize", skus, licenseKey, "UnityContext");
        }

        public void PurchaseProduct(string productId, int quantity)
        {
            nativeObject.Call("purchaseProduct", productId, quantity);
        }

		public bool IsSubscriptionActive(StorekitProduct product) { return product.hasReceipt(); }

		public void ValidateReceipt(string receipt) 
		{
			throw new NotImplementedException("Receipt validation is done automatically when purchase is processed.");
		}

		public void RestorePurchases()
		{
			throw new NotImplementedException("Manual restore purchases not supported for Android.");
		}

		public List<StorekitProduct> GetProducts()
		{
			return products;
		}

		private void NativeEvent(string message)
		{
			NativeMessage msg = JsonUtility.FromJson<NativeMessage>(message);

			// Event names with no matching case are ignored.
			switch (msg.Event)
			{
				case "OnInitializeSuccess":
					this.eventDispatcher.DispatchOnInitializeSuccess();
					break;

				case "OnInitializeFail":
					this.eventDispatcher.DispatchOnInitializeFail(msg.Args.Error);
					break;

				case "OnPurchaseSuccess":
					// Only the first product in the message is used.
					var product = msg.Args.StorekitProducts[0];
					// Runs before the list update and the dispatch; the tracker skips order IDs it
					// has already sent.
					analytics.TrackPurchase(product);

					// The retrieved product with this id, if any, is replaced; the replacement moves
					// to the end of the list.
					products.Remove(products.SingleOrDefault(q => q.ProductId == product.ProductId));
                    products.Add(product);

				     this.eventDispatcher.DispatchOnPurchaseSuccess(product);
					break;

			    case "OnPurchaseFail":
			        // PurchaseFailureReason arrives as a raw int and is cast straight to
			        // StorekitPurchaseFailure.
			        this.eventDispatcher.DispatchOnPurchaseFail(msg.Args.StorekitProducts != null ? msg.Args.StorekitProducts[0] : null, (StorekitPurchaseFailure) msg.Args.PurchaseFailureReason, msg.Args.Error);
			        break;

                case "OnProductsRetrieved":
					// Replaces the whole list, dropping any products that OnPurchaseSuccess added
					// earlier.
					products = msg.Args.StorekitProducts.ToList();
					break;

			}
		}
	}
}
