using System.Collections.Generic;
using gs.log;
namespace storekit.api
{
	/// <summary>
	/// Base storekit provider class. Must be extended by each algorithm client implementation.
	/// </summary>
	public abstract class StorekitProvider : StorekitEventDispatcher, IStorekitProvider
	{
		/// <summary>
		/// Logger for this class.
		/// </summary>
		protected static readonly gs.log.Logger logger = gs.LoggerFactory.GetLogger<StorekitProvider>();

		/// <summary>
		/// Its constructor throws when GS.Api is null, which makes constructing any provider throw.
		/// The Android binding keeps a separate instance with its own dedup list.
		/// </summary>
		protected StorekitAnalytics analytics = new StorekitAnalytics();

		/// <summary>
		/// A list of all the products.
		/// </summary>
		protected List<StorekitProduct> products = new List<StorekitProduct>();

		/// <summary>
		/// A list of all the products that are not waiting for validation.
		/// </summary>
		protected List<StorekitProduct> processedProducts = new List<StorekitProduct>();

        #region Interface
		/// <summary>
		///	Initializes the provider.
		/// </summary>
		public abstract void Initialize();

		/// <summary>
		/// Validates a previously acquired product receipt.
		/// </summary>
		/// <param name="receipt">The product receipt.</param>
		public abstract void ValidateReceipt(string receipt);

		/// <summary>
		/// Check if product's subscription is still active.
		/// </summary>
		/// <param name="p">The product of the subscription you wish to validate.</param>
		/// <returns>Whether or not the subscription for the given product is still active.</returns>
		public abstract bool IsSubscriptionActive(StorekitProduct p);

		/// <summary>
		/// Purchase a product based on product id (Sku).
		/// </summary>
		/// <param name="productId">Id of the product you would like to purchase.</param>
		/// <param name="quantity">Quantity of products you would like to purchase.</param>
		public abstract void PurchaseProduct(string productId, int quantity);

		/// <summary>
		/// Restores all non-consumable products.
		/// </summary>
		public abstract void RestorePurchases();

		/// <summary>
		/// Gets all the products.
		/// </summary>
		/// <returns>A list of all the products.</returns>
		public virtual List<StorekitProduct> GetAllProducts()
		{
			// The live list, not a copy. Callers that modify it change provider state.
			return products;
		}

		/// <summary>
		/// Gets all the products that are NOT waiting for validation. This is mostly used for restoring purchases.
		/// </summary>
		/// <returns>A list of all the products that are not waiting for validation.</returns>
		public virtual List<StorekitProduct> GetProcessedProducts()
		{
			// Nothing in this base class adds to these lists; subclasses fill them or override the
			// getters.
			return processedProducts;
		}
        #endregion
    }
}
