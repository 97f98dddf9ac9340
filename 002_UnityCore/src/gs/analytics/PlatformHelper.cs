using System;
using System.Collections.Generic;
using System.Security.Cryptography;


namespace gs.analytics
{
    /// <summary>Analytics platform-specific connectors need to implement
    /// this interface in order to integrate with this module</summary>
    public interface PlatformHelper
    {
        /// <summary>
        /// Platform name reported with analytics events.
        /// </summary>
        string getPlatformName();

        /// <summary>
        /// The server-assigned user id; getRealUserId returns whichever id is currently selected.
        /// </summary>
        string getUserId();
        
        /// <summary> 
        /// If the platform switches between the server-assigned useId and a 
        /// user profile id, this method must return the one currently selected
        /// </summary> 
        string getRealUserId();

        /* return the xtra custom attributes */
        IDictionary<String, object> getQueryData();

        /* return all the atributes */
        IDictionary<String, object> getAllAtributes();

        /* return all the user ids */
        IDictionary<String, object> getAllUserId();

        /* compute a source input for the analytics events */
        string getSource();

        /// <summary>
        /// Records a purchase under internalId; the optional callback reports whether it succeeded.
        /// </summary>
        void recordTransaction(string internalId, MTXTrackingData trackingData, Action<bool> callback = null);

        /*
         * Call this if you need to delay the analytics start session.
         */
        bool delayStartSession();
    } // PlatformHelper
}
