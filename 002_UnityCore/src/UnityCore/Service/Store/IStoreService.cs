/*
 * Store service that buys SKUs, refreshes subscription status and restores purchases; it is also a
 * storekit listener.
 */
namespace UnityCore.Service.Store
{
    public interface IStoreService : ISharedService, storekit.api.IStorekitListener
    {
        void BuySKU(string SKU);

        void UpdateSubscriptionStatus();

        void RestorePurchases();
    }
}
