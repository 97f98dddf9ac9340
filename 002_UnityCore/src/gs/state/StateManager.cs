/*
 * Declares user and overall state dictionaries, social connection details, and events for change,
 * recovery, exceptions, social connect and disconnect, and full update requests.
 */
using System;
using System.Collections.Generic;

using gs.net;

namespace gs.state {

	public interface StateManager {

		void Update();

		event EventHandler OnChange;

        event EventHandler OnRecovered;

		event EventHandler OnChangeInternal;

		event EventHandler OnStateException;

		event EventHandler OnSocialConnect;

		event EventHandler OnSocialDisconnect;

        event EventHandler OnFullUpdateRequested;

        IDictionary<string, object> UserState { get; }

        string SocialId { get; set; }

        IDictionary<string,object> State { get; }

        /// <summary>
        /// SyncOp takes no callback, while AsyncOp reports a bool through an optional callback;
        /// both take a data dictionary that defaults to null.
        /// </summary>
        void SyncOp( string name , IDictionary<string,object> data = null);

        void AsyncOp( string name , IDictionary<string,object> data = null , Action< bool > callback = null);

        bool IsSocialConnected { get; }

        string SocialNetwork { get; }

        string SocialNetworkId { get; }
	}
}
