/*
 * Declares callbacks for purchase, restore and initialization outcomes, with failures carrying an
 * error string, plus purchases started from the store itself.
 */
namespace storekit.api
{
    public interface IStorekitListener
    {
        void OnPurchaseSuccess(StorekitProduct product);

        void OnPurchaseFail(StorekitProduct product, StorekitPurchaseFailure failureReason, string error);

        void OnPurchasesRestoreSuccess();

        void OnPurchasesRestoreFail(string error);

        void OnInitializeSuccess();

        void OnInitializeFail(string error);

        void OnPurchaseInitiatedFromStore(StorekitProduct product);
    }
}
