/*
 * Turns connection checks into a Connection blockade: a lost connection adds the token to the
 * blockade service and a restored one removes it. Status comes from the gs API's change event, a
 * test at start, explicit Ping calls and, when configured, a repeating test.
 */
using System;
using gs.connection.checker;
using Newtonsoft.Json;
using System.Collections;
using UnityCore.Utilities;

namespace UnityCore.Service.Connection
{
	public class ConnectionMonitor : IConnectionService
	{
		const float MINIMUM_RETRY_DELAY = 1f;

		bool blocking;
		/// <summary>
		/// Filled from JSON; any value below MINIMUM_RETRY_DELAY, including the default zero, turns
		/// off the periodic test.
		/// </summary>
		[JsonProperty("seconds_before_retry")]
		float secondsBeforeRetry;
		readonly ConnectionStatusEventArgs connectionStatusArgs = new ConnectionStatusEventArgs();

		readonly Blockade.BlockadeToken token = new Blockade.BlockadeToken("ConnectionMonitor", Blockade.BlockadeType.Connection);

		public bool Connected
		{
			get
			{
				// Reads the shared blockade state, so a Connection blockade added by anything else
				// also reports disconnected.
				return !GlobalState.Get<Blockade.IBlockadeService>().IsBlocked(Blockade.BlockadeType.Connection);
			}
		}

		public void Initialize()
		{
			gs.GS.Api.OnConnectionStatusChange += new EventHandler(OnConnectionStatusChange);

			Network.TestConnection(AdaptConnectionStatus);

			if (secondsBeforeRetry >= MINIMUM_RETRY_DELAY)
			{
				GlobalState.RunCoroutine(PingOccasionally());
			}
		}

		public void Ping(System.Action<bool> statusCallback)
		{
			Network.TestConnection((string errorString) => {
				AdaptConnectionStatus(errorString);
				statusCallback.Invoke(Connected);
			});
		}

		IEnumerator PingOccasionally()
		{
			var yieldInstruction = new UnityEngine.WaitForSeconds(secondsBeforeRetry);
			while (true)
			{
				yield return yieldInstruction;
				Network.TestConnection(AdaptConnectionStatus);
			}
		}

		void OnConnectionStatusChange(object sender, EventArgs args)
		{
			var service = GlobalState.Get<Blockade.IBlockadeService>();

			bool connected = (args as ConnectionStatusEventArgs).ConnectionAvailable;

			// The blocking flag makes each change of state add or remove the token once, however
			// many repeated reports arrive.
			if (connected && blocking)
			{
				service.Remove(token);
				blocking = false;
			}
			else if (!connected && !blocking)
			{
				service.Add(token);
				blocking = true;
			}
		}

		void AdaptConnectionStatus(string error)
		{
			// A null or empty error string means connected, and the same args object is reused for
			// every check.
			connectionStatusArgs.ConnectionAvailable = string.IsNullOrEmpty(error);
			OnConnectionStatusChange(this, connectionStatusArgs);
		}
	} // class ConnectionMonitor : IConnectionService
} // namespace UnityCore.Service.Connection
