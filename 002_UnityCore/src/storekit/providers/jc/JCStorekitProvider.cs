using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using storekit.api;
using storekit.providers.jc.native;
using storekit.providers.jc.native.android;

namespace storekit.providers.jc
{
    /// <summary>
    /// Storekit provider backed by the native store binding.
    /// </summary>
	public class JCStorekitProvider : StorekitProvider
	{
	    private GameObject gameObject;
	    private readonly INativeStorekit nativeBinding;
	    private readonly IDictionary<string, int> productList;
	    private readonly string licenseKey;

        /// <summary>
        /// Constructor for the JCStorekitProvider.
        /// </summary>
        /// <param name="products">List of products to be fetched from the store.</param>
        /// <param name="licenseKey">Public RSA key to verify signatures, only to be used when one device does not need to verify multiple applications signatures.</param>
	    public JCStorekitProvider(IDictionary<string, int> products, string licenseKey = null)
	    {
	        // The Android binding sends only the keys to native code, as a comma-separated SKU
	        // list.
	        productList = products;
	        this.licenseKey = licenseKey;
	        // Hidden, never saved with a scene, and kept across scene loads, so the binding
	        // component lives as long as the provider. Each new provider creates another such
	        // object.
	        gameObject = new GameObject("NativeStorekit") {hideFlags = HideFlags.HideAndDontSave};
            Object.DontDestroyOnLoad(gameObject);
            // The binding is Android-only: its AndroidJavaObject calls need the Android runtime.
            nativeBinding = gameObject.AddComponent<AndroidNativeStorekit>();
		}

        /// <summary>
        /// Initializes the JCStorekitProvider, where it calls into the native code to begin its initialization process.
        /// </summary>
        public override void Initialize()
        {
            // Passes itself as dispatcher, so native events reach listeners registered on this
            // provider.
            nativeBinding.Initialize(this, productList, licenseKey);
        }

        /// <summary>
        /// Receipt validation is not supported by this provider.
        /// </summary>
        /// <param name="receipt">Product receipt.</param>
        /// <exception cref="System.NotImplementedException">Thrown always, feature yet to be implemented.</exception>
        public override void ValidateReceipt(string receipt)
		{
			// Storekit.ValidateProduct does not catch this, so callers receive the exception.
			throw new System.NotImplementedException();
		}

        /// <summary>
        /// Forwards a subscription status check to the native binding.
        /// </summary>
        /// <param name="p">StorekitProduct associated with a subscription.</param>
		public override bool IsSubscriptionActive(StorekitProduct p)
        {
			return nativeBinding.IsSubscriptionActive(p);
        }

        /// <summary>
        /// Forwards the purchase product request to the native binding.
        /// </summary>
        /// <param name="productId">Product ID of the product.</param>
        /// <param name="quantity">Product quantity.</param>
        public override void PurchaseProduct(string productId, int quantity)
        {
            nativeBinding.PurchaseProduct(productId, quantity);
        }

        /// <summary>
        /// Forwards the restore purchase request to the native binding.
        /// </summary>
        public override void RestorePurchases()
        {
            // The Android binding throws NotImplementedException here.
            nativeBinding.RestorePurchases();
        }

        /// <summary>
        /// Gets all the products.
        /// </summary>
        /// <returns>A list of all the products.</returns>
        public override List<StorekitProduct> GetAllProducts()
	    {
	        // Overrides the base getters, so the inherited lists stay empty. Results stay empty
	        // until native code reports retrieved products.
	        return nativeBinding.GetProducts();
	    }

        /// <summary>
        /// Gets all the products that are NOT waiting for validation. This is mostly used for restoring purchases.
        /// </summary>
        /// <returns>A list of all the products that are not waiting for validation.</returns>
        public override List<StorekitProduct> GetProcessedProducts()
        {
            // Builds a new list per call. A product counts as processed once it carries receipt
            // text.
            return nativeBinding.GetProducts().Where(q => q.hasReceipt()).ToList();
        }
    }
}
