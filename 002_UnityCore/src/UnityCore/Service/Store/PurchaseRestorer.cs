/*
 * Exposes Restore, which forwards to the shared store service's RestorePurchases.
 */
namespace UnityCore.Service.Store
{
    public class PurchaseRestorer : UnityCoreBehaviour
    {
        public void Restore()
        {
            GlobalState.Get<IStoreService>().RestorePurchases();
        }
    }
}
