/*
 * Base for storekit providers that passes each store event on to registered IStorekitListener
 * objects. Each Dispatch method loops over the listener list in registration order and calls the
 * matching callback with the same arguments. The list is a plain List, so a listener added twice
 * gets every event twice, and RemoveListener drops only one copy.
 */
using System.Collections.Generic;

namespace storekit.api
{
    /// <summary>
    /// Dispatches events to all listeners.
    /// </summary>
    public abstract class StorekitEventDispatcher
    {
        /// <summary>
        /// Listeners must not be added or removed from inside a callback, since changing a List
        /// during foreach throws InvalidOperationException.
        /// </summary>
        protected readonly List<IStorekitListener> listeners = new List<IStorekitListener>();

        /// <summary>
        /// Adds a listener to the event dispatcher.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void AddListener(IStorekitListener listener)
        {
            listeners.Add(listener);
        }

        /// <summary>
        /// Removes a listener from the event dispatcher.
        /// </summary>
        /// <param name="listener">The listener.</param>
        public void RemoveListener(IStorekitListener listener)
        {
            listeners.Remove(listener);
        }

        public void DispatchOnInitializeSuccess()
        {
            foreach (IStorekitListener l in listeners)
            {
                // If one listener throws, the loop stops and later listeners miss the event.
                l.OnInitializeSuccess();
            }
        }

        public void DispatchOnInitializeFail(string error)
        {
            foreach (IStorekitListener l in listeners)
            {
                l.OnInitializeFail(error);
            }
        }

        public void DispatchOnPurchaseSuccess(StorekitProduct product)
        {
            foreach (IStorekitListener l in listeners)
            {
                l.OnPurchaseSuccess(product);
            }
        }

        /// <summary>
        /// product may be null. The Android binding passes null when the native failure message
        /// carries no products.
        /// </summary>
        public void DispatchOnPurchaseFail(StorekitProduct product, StorekitPurchaseFailure failureReason, string error)
        {
            foreach (IStorekitListener l in listeners)
            {
                l.OnPurchaseFail(product, failureReason, error);
            }
        }

        public void DispatchOnPurchasesRestoreSuccess()
        {
            foreach (IStorekitListener l in listeners)
            {
                l.OnPurchasesRestoreSuccess();
            }
        }

        public void DispatchOnPurchasesRestoreFail(string error)
        {
            foreach (IStorekitListener l in listeners)
            {
                l.OnPurchasesRestoreFail(error);
            }
        }

        public void DispatchOnPurchaseInitiatedFromStore(StorekitProduct product)
        {
            foreach (IStorekitListener l in listeners)
            {
                l.OnPurchaseInitiatedFromStore(product);
            }
        }
    }
}
