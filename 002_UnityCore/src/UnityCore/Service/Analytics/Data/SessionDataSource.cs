/*
 * Supplies per-session keys and announces when session data can be sent. The constructor runs when
 * the dispatcher creates its sources and waits for GSInitializedEvent. It then polls once per
 * second until GS.Api has a client id and dispatches one session data event, the Android subclass
 * on Android. Each provider reads the locale, client id, advertiser id, connection state or
 * session type at the moment its value is asked for.
 */
using System.Collections;
using System.Collections.Generic;
using gs;
using UnityCore;
using UnityCore.Event;
using UnityCore.Service.Analytics.Data;
using UnityCore.Service.Analytics.Events;
using UnityCore.Service.Connection;
using UnityCore.Service.Event;

using UnityEngine;

namespace UnityCore.Service.Analytics.Data
{
    public sealed class SessionDataSource : AnalyticsDataSource
    {
        private const string LOCALE = "loc";
        private const string BACKEND_ID = "backend_id";
        private const string SESSION_TYPE = "session_type";
        private const string ADVERTISER_ID = "advertiser_id";
        private const string PUSH_NOTIFICATION_TOKEN_ID = "token_id";
        private const string ONLINE_STATUS = "online";
        private const string CONNECTION_TYPE = "connection_type";
        
        private const string SESSION_TYPE_DEFAULT = "NONE";
        private const string SESSION_TYPE_INSTALL = "IN";
        private const string SESSION_TYPE_UPGRADE = "UP";
        private const float CLIENT_ID_POLL_INTERVAL = 1f;
        
        public SessionDataSource()
        {
            GlobalState.Get<IEventService>().AddEventHandler<GSInitializedEvent>(this.OnGSInitialized);
        }
        
        private void OnGSInitialized()
        {
            // Removing the handler first makes this run only once, so only one polling coroutine
            // starts.
            GlobalState.Get<IEventService>().RemoveEventHandler<GSInitializedEvent>(this.OnGSInitialized);
            GlobalState.RunCoroutine(this.WaitForClientID());
        }
        
        private IEnumerator WaitForClientID()
        {
            var waitForInterval = new WaitForSeconds(CLIENT_ID_POLL_INTERVAL);
            // ClientId being set is the only exit condition; there is no timeout, so the coroutine
            // keeps polling if it is never set.
            while(gs.GS.Api.ClientId == null)
            {
                yield return waitForInterval;
            }

	        bool android = Application.platform == RuntimePlatform.Android;
	        // AndroidSessionDataEvent derives from SessionDataEvent, so listeners can tell the two
	        // apart by exact type.
	        GlobalState.Get<IEventService>().Dispatch(!android ? new SessionDataEvent() : new AndroidSessionDataEvent());
        }


        [DataProvider(LOCALE)]
        private object Locale (IGameEvent gameEvent)
        {
            return GS.Api.GetIdentifier("locale");
        }

        [DataProvider(BACKEND_ID)]
        private object BackendID (IGameEvent gameEvent)
        {
            return GS.Api.ClientId;
        }

        [DataProvider(SESSION_TYPE)]
        private object SessionType (IGameEvent gameEvent)
        {
            return this.GetSessionType();
        }

        [DataProvider(ADVERTISER_ID)]
        private object AdvertiserID (IGameEvent gameEvent)
        {
            return GS.Api.GetIdentifier("idfa");
        }
        
        [DataProvider(PUSH_NOTIFICATION_TOKEN_ID)]
        private object PushNotificationTokenID (IGameEvent gameEvent)
        {
            return string.Empty;
        }

        [DataProvider(ONLINE_STATUS)]
        private object OnlineStatus (IGameEvent gameEvent)
        {
            var connectionService = GlobalState.Get<IConnectionService>();
            // Reports "y" or "n" from the connection service, not from Unity's reachability.
            return connectionService.Connected ? "y" : "n";
        }

        [DataProvider(CONNECTION_TYPE)]
        private object ConnectionType (IGameEvent gameEvent)
        {
            var connectionService = GlobalState.Get<IConnectionService>();
            string networkKind = "none";

            // Reachability only chooses the label once the connection service reports connected:
            // ReachableViaLocalAreaNetwork gives "wi-fi", and any other value, even NotReachable,
            // gives "cellular".
            if (connectionService.Connected)
            {
                bool localAreaAccess = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
                networkKind = localAreaAccess ? "wi-fi" : "cellular";
            }
            return networkKind;
        }

        /// <summary>
        /// Compares the running Application.version with the stored lastAppVersion: no stored
        /// version gives "IN", a different one gives "UP", and the same one gives "NONE".
        /// </summary>
        private string GetSessionType ()
        {
            string type = SESSION_TYPE_DEFAULT;

            string version = Application.version;
            var userStateService = GlobalState.Get<IUserStateService>();
            string lastVersion = userStateService.sessions.lastAppVersion;
            if (string.IsNullOrEmpty(lastVersion))
            {
                type = SESSION_TYPE_INSTALL;
            }
            else if (version != lastVersion)
            {
                type = SESSION_TYPE_UPGRADE;
            }
            // The stored version is overwritten on every call, so a second call in the same run
            // returns "NONE" even after an install or upgrade.
            userStateService.sessions.lastAppVersion = version;

            return type;
        }
    }
}
