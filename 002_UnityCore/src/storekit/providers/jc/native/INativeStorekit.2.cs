using System.Collections;
using System.Collections.Generic;

using gs.util.net;
using gs.util.json;
using gs.util.log;

using storekit.api;

namespace storekit.providers.jc.native
{
	/// <summary>
	/// Native store bridge that a provider wraps.
	/// </summary>
	public interface INativeStorekit
	{
		//Methods exlusive to jc
	    void Initialize(StorekitEventDispatcher eventDispatcher, IDictionary<string, int> products,
	        string licenseKey = null);

	    /// <summary>
	    /// Returns nothing; any result is not given by this method.
	    /// </summary>
	    void ValidateReceipt(string receipt);

		bool IsSubscriptionActive(StorekitProduct product);

		//Wrapper methods

		void PurchaseProduct(string productId, int quantity);

		void RestorePurchases();

		/// <summary>
		/// Products known to the native store.
		/// </summary>
		List<StorekitProduct> GetProducts();

	}
}
