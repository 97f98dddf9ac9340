/*
 * Declares identifier updates and a request-signing call that yields a string-to-string map.
 */
using System.Collections.Generic;

namespace gs.security {
	public interface Authentication {


		void UpdateIdentifier( string identifier );

        IDictionary<string, string> SignRequest(net.NetworkRequest request);
	}
}
