/*
 * Defines product kinds and purchase failure reasons, each enum ending with an Unknown member.
 */
namespace storekit.api
{
    public enum StorekitProductType
    {
        Consumable,
        NonConsumable,
        Subscription,
        Unknown
    }

    public enum StorekitPurchaseFailure
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        Unknown
    }
}
