using System;
using System.Collections.Generic;
using gs.connection;

namespace gs.backend
{
    /**
     * Backend Interface
     */
    public interface Backend
    {
        /**
         * Id that the client uses to identify the backend to the container
         */
        String ClientId { get; }

        /// <summary>
        /// Set by the container. Responses and disconnects come back through it, so set it before
        /// sending requests.
        /// </summary>
        BackendDelegate Delegate { get; set; }

        /**
         * Request if the rest link is connected
         */
        bool isConnected();

        /**
         * Connect rest of client on failover server link specified.
         */
        void connect(Action success, Action<string> error);

        /**
         * Send the given Request object through this link.
         */
        void sendRequest(Request request);

        /// <summary>
        /// Takes the same uint id that BackendDelegate.onResponse reports for the request.
        /// </summary>
        void cancelRequest(uint requestId);

        /**
         * Called when the backend detects a change in its clientId
         */
        event EventHandler OnClientIdChange;

        /**
         * Called when the backend detects a change in the connection status
         */
        event EventHandler OnConnectionStatusChange;
    }

    /**
     * Delegate through which a Backend implementation communicates with the container
     */
    public interface BackendDelegate
    {
        /**
         * Either a response has arrived or the platform marshalled an error locally.
         */
        void onResponse(uint requestId, IDictionary<string, object> parameters);

        /**
         * the platform has disconnected.
         */
        void onDisconnect();
    }
}
