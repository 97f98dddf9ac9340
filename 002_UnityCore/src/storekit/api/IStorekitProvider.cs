/*
 * Declares store setup, receipt validation, subscription checks, product listing, purchase by id
 * and quantity, and restore, with IStorekitListener instances registered through AddListener.
 */
using System.Collections.Generic;
using storekit.api;

namespace storekit.api
{
    public interface IStorekitProvider
    {
        void Initialize();

        void ValidateReceipt(string receipt);

        bool IsSubscriptionActive(StorekitProduct p);


        //Wrapper methods ===========================================================================================

        List<StorekitProduct> GetAllProducts();

        List<StorekitProduct> GetProcessedProducts();

        void AddListener(IStorekitListener listener);

        void PurchaseProduct(string productId, int quantity);

        void RestorePurchases();
    }
}
