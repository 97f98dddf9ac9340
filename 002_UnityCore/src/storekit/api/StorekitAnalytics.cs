/*
 * Sends each purchased product's receipt details to the GS analytics API, at most once per order
 * ID per instance. The constructor throws APIError when GS.Api is null, so it must be created
 * after GS is set up. TrackPurchase skips products without a receipt string and receipts whose
 * shouldTrack is false.
 */
using System.Collections.Generic;
using gs;
using gs.data;
using UnityEngine;

namespace storekit.api
{

    /// <summary>
    /// Helps dispatch Analytics from a StorekitProvider.
    /// </summary>
    public class StorekitAnalytics
    {
        /// <summary>
        /// Name of the market the game is running on (google, apple, amazon, ...).
        /// </summary>
        private readonly string marketId;

        /// <summary>
        /// Order IDs already sent. They are kept in memory per instance only, so each new
        /// StorekitAnalytics starts empty.
        /// </summary>
        private readonly List<string> trackedTransactions = new List<string>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <exception cref="APIError">Thrown if the GS API is unreachable</exception>
        public StorekitAnalytics()
        {
            if (GS.Api == null)
            {
                throw new APIError("Storekit analytics failed to start. GS is not initialized.");
            }

            marketId = "go";
        }

        public void TrackPurchase(StorekitProduct p)
        {
            if (!p.hasReceipt())
                return;

            if (!p.Receipt.shouldTrack)
                return;

            if (trackedTransactions.Exists(q => q == p.Receipt.ReceiptObject.PayloadObject.ReceiptData.orderId))
                return;
            
            var m = Data.Obj(
                "packageName", Application.identifier,
                "market_id", marketId,
                "response_code", p.Receipt.ReceiptObject.PayloadObject.signature,
                "store_transaction_id", p.Receipt.receipt,
                "loccountry_cd", Application.systemLanguage,
                "loccurr_cd", p.Currency,
                "loccurr_val", p.Price,
                "quantity", p.Receipt.quantity
            );

            GS.Api.Analytics.TrackMTX(p.ProductId, m, null);

            // Recorded only after TrackMTX returns, so an exception from it leaves the order
            // untracked and a later call sends it again.
            trackedTransactions.Add(p.Receipt.ReceiptObject.PayloadObject.ReceiptData.orderId);
        }
    }
}
