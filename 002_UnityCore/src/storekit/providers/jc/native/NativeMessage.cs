using System;
using storekit.api;
using UnityEngine;

namespace storekit.providers.jc.native
{
    /// <summary>
    /// JsonUtility maps Event and Args by exact name, so a rename silently stops messages from
    /// being understood.
    /// </summary>
    [Serializable]
    public class NativeMessage
    {
        /// <summary>
        /// The event that the given message is associated with.
        /// </summary>
        public string Event;

        /// <summary>
        /// A class to group nullable variables.
        /// </summary>
        public NativeMessageArgs Args;
    }

    /// <summary>
    /// Fields missing from a message keep their defaults; Error stays null and
    /// PurchaseFailureReason 0.
    /// </summary>
    [Serializable]
    public class NativeMessageArgs
    {
        /// <summary>
        /// This is null when nothing goes wrong.
        /// This event can be called more than once per request, 
        /// so its not best practice to take its availability as a form of knowing an error occurred.
        /// </summary>
        public string Error;

        /// <summary>
        /// An enum that generalized a purchase failure.
        /// StorekitProductPurchaseFailureReason
        /// </summary>
        public int PurchaseFailureReason;

        /// <summary>
        /// This is null when nothing goes wrong.
        /// This event can be called more than once per request, 
        /// so its not best practice to take its availability as a form of knowing an error occurred.
        /// </summary>
        public StorekitProduct[] StorekitProducts;
    }

}
