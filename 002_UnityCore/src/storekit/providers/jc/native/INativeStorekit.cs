using System.Collections.Generic;
using storekit.api;

namespace storekit.providers.jc.native
{
    /// <summary>
    /// Unique interface for all the different native envs (iOS,Android,etc),
    /// Forces similar functionality across different platforms.
    /// </summary>
    public interface INativeStorekit
	{
        /// <summary>
        /// Called to inititlize the native enviorment.
        /// </summary>
        /// <param name="eventDispatcher">The 'event' dispatcher that this binding will call into.</param>
        /// <param name="products">List of products.</param>
        /// <param name="licenseKey">License key. This is used by Android to validate transactions from the phone itself.</param>
        void Initialize(StorekitEventDispatcher eventDispatcher, IDictionary<string, int> products, string licenseKey = null);

        /// <summary>
        /// Sends a purchase request to the native enviorment.
        /// </summary>
        /// <param name="productId">Product id of the product you would like to purchase.</param>
        /// <param name="quantity">The quantity you would like to purchase.</param>
        void PurchaseProduct(string productId, int quantity);

        /// <summary>
        /// Sends a subscription status request to the native enviorment.
        /// </summary>
        /// <param name="p">The product associated with the subscription.</param>
        bool IsSubscriptionActive(StorekitProduct p);

        /// <summary>
        /// Sends a product receipt for validation to the native enviorment.
        /// </summary>
        /// <param name="receipt">Product receipt.</param>
        void ValidateReceipt(string receipt);

        /// <summary>
        /// Sends a restore purchases request to the native enviorment.
        /// </summary>
        void RestorePurchases();

        /// <summary>
        /// Gets all requested products.
        /// </summary>
        /// <returns>A list of products.</returns>
        List<StorekitProduct> GetProducts();

	}
}
