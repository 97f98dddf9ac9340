/*
 * Supplies error keys for a PurchaseFailureEvent: a fixed error code, and the failure reason both
 * as its enum name and as its underlying integer.
 */
using UnityCore.Service.Analytics.Data;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Store;
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Data
{
    public class PurchaseFailureDataSource : AnalyticsDataSource
    {
        private const string ERROR_CD = "error_cd";
        private const string ERROR_DESCRIPTION = "error_desc";
        private const string EXTERNAL_ERROR_CD = "external_error_cd";

        [DataProvider(ERROR_CD)]
        private object ErrorCD (PurchaseFailureEvent gameEvent)
        {
            return "transaction_failure";
        }

        [DataProvider(ERROR_DESCRIPTION)]
        private object ErrorDescription (PurchaseFailureEvent gameEvent)
        {
            return gameEvent.failureReason.ToString();
        }

        [DataProvider(EXTERNAL_ERROR_CD)]
        private object ExternalErrorCD (PurchaseFailureEvent gameEvent)
        {
            // The same reason as error_desc, sent as a number instead of a name.
            return (int)gameEvent.failureReason;
        }
    }
}
