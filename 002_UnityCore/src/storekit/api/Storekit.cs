using System.Collections.Generic;
using gs.log;
using UnityEngine;

namespace storekit.api
{
    /// <summary>
    /// Manages any Storekit requests.
    /// </summary>
	public class Storekit
    {
        /// <summary>
        /// Logger for this class.
        /// </summary>
        private static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger<Storekit>();

        /// <summary>
        /// Reference to the provider instance. The type of the provider depends on the algorithm used and the platform this client runs on.
        /// </summary>
        private readonly IStorekitProvider provider;

        /// <summary>
        /// Storekit instance constructor.
        /// </summary>
        /// <param name="p">An instance of IStorekitProvider</param>
        public Storekit(IStorekitProvider p)
        {
            provider = p;
        }

        /// <summary>
        /// Initializes Storekit service.
        /// </summary>
	    public void Initialize()
        {
            // Outcomes arrive through listener callbacks, not return values.
            provider.Initialize();
        }

        /// <summary>
        /// Purchase a product based on product id (Sku).
        /// </summary>
        /// <param name="productId">The product ID/SKU of the product you would like to purchase.</param>
        /// <param name="quantity">The quantity of products you would like to purchase.</param>
        public void PurchaseProduct(string productId, int quantity)
        {
            // Provider exceptions are logged and swallowed. The caller sees no exception, and no
            // OnPurchaseFail is dispatched for them, only the log line.
            try
            {
                provider.PurchaseProduct(productId, quantity);

            }
            catch (System.Exception e)
            {
                logger.Error("PurchaseProduct: FAIL. Error during purchase. {0}", e.Message);
            }
        }

        /// <summary>
        /// Validates a previously acquired product receipt.
        /// </summary>
        /// <param name="receipt">The product receipt.</param>
        public void ValidateProduct(string receipt)
        {
            // Not wrapped like PurchaseProduct. JCStorekitProvider throws NotImplementedException
            // here, and it reaches the caller.
            provider.ValidateReceipt(receipt);
        }

        /// <summary>
        /// Check if product's subscription is still active.
        /// </summary>
        /// <param name="product">The product of the subscription you wish to validate.</param>
        /// <returns>Whether or not the subscription for the given product is still active.</returns>
        public bool IsSubscriptionActive(StorekitProduct product)
        {
            // With the Android binding this is true exactly when the product carries receipt text.
            return provider.IsSubscriptionActive(product);
        }

        /// <summary>
        /// Gets all the registered products from the stores.
        /// </summary>
        /// <returns>A list of all the registered products.</returns>
        public List<StorekitProduct> GetAllProducts()
        {
            // Returns the provider's own list, not a copy, except where a provider builds a new
            // one.
            return provider.GetAllProducts();
        }

        /// <summary>
        /// Gets all the products that are not waiting for validation.
        /// </summary>
        /// <returns>A list of all the products that are not waiting for validation.</returns>
        public List<StorekitProduct> GetProcessedProducts()
        {
            return provider.GetProcessedProducts();
        }

        /// <summary>
        /// Restores all non-consumable products.
        /// </summary>
        public void RestorePurchases()
        {
            // On the Android binding this throws NotImplementedException uncaught.
            provider.RestorePurchases();
        }

        /// <summary>
        /// Adds a listener to the dispatcher.
        /// </summary>
        public void AddListener(IStorekitListener listener)
        {
            // Events go to whoever is registered when they fire. Add listeners before Initialize
            // so init results are not missed.
            provider.AddListener(listener);
        }
    }
}
