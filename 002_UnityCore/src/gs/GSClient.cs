/*
 * Connect first opens the backend connection, then sends a "login" request whose reply replaces
 * the state, the social id and the config. Each request gets a new id, and its callback waits in
 * pending until the backend reports a response with that id through onResponse. Update serializes
 * the whole live state together with a copy of the identifiers, and it keeps at most one update in
 * flight by folding later calls into a single follow-up. Config text from login or update replies
 * passes through ReadConfig, which ignores text that has not changed. Apart from Analytics, Rating
 * and inbox, the sub-interfaces return null, the social and operation calls throw
 * NotSupportedException, and the metric calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using gs.analytics;
using gs.async;
using gs.backend;
using gs.chat;
using gs.clan;
using gs.connection.checker;
using gs.crm;
using gs.currency;
using gs.data;
using gs.dlc;
using gs.events;
using gs.friend;
using gs.gifting;
using gs.id;
using gs.inbox;
using gs.persist;
using gs.pvp;
using gs.quest;
using gs.rating;
using gs.servertime;

namespace gs
{
    /// <summary>
    /// The backend client. Every call goes to the server through the Backend as a Request, and
    /// the answer comes back through onResponse. The state is one live dictionary: handlers change
    /// it in place and Update sends it.
    /// </summary>
    public class GSClient : Client, BackendDelegate
    {
        private readonly Backend backend;
        /// <summary>
        /// Callbacks keyed by request id. An entry exists from Send until its response arrives, so
        /// a response with an unknown id, or a second response for the same id, is ignored.
        /// </summary>
        private readonly Dictionary<uint, Action<IDictionary<string, object>>> pending = new Dictionary<uint, Action<IDictionary<string, object>>>();
        /// <summary>
        /// Readonly and refilled in place by Connect rather than replaced, so a reference taken
        /// from State stays current after a login.
        /// </summary>
        private readonly Dictionary<string, object> state = new Dictionary<string, object>();
        private readonly Dictionary<string, string> identifiers = new Dictionary<string, string>();
        /// <summary>
        /// Pre-incremented in Send, so the first request gets id 1; as a uint it wraps to 0 after
        /// uint.MaxValue.
        /// </summary>
        private uint lastRequestId;

        /// <summary>
        /// Starts empty, so reading Config before login gives an empty dictionary.
        /// </summary>
        private IDictionary<string, object> config = new Dictionary<string, object>();
        /// <summary>
        /// Raw text of the current config, compared by content in ReadConfig; it starts null, so
        /// the first non-null text is always parsed.
        /// </summary>
        private string configText;

        /// <summary>
        /// One state update is in flight at a time; writes made meanwhile are sent together when
        /// it is answered.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Set by Update calls made while an update is in flight; any number of them leads to one
        /// follow-up send.
        /// </summary>
        private bool updateRequested;

        public GSClient(Backend backend)
        {
            this.backend = backend;
            // The backend reports responses and disconnects through onResponse and onDisconnect on
            // this client.
            backend.Delegate = this;
            backend.OnConnectionStatusChange += OnBackendConnectionStatusChange;

            string locale = CultureInfo.CurrentCulture.Name;
            // CultureInfo names use hyphens, so "fr-FR" is stored as "fr_FR"; an empty name, as
            // the invariant culture has, falls back to "en_US".
            identifiers["locale"] = string.IsNullOrEmpty(locale) ? "en_US" : locale.Replace('-', '_');
            // No advertising identifier is available.
            identifiers["idfa"] = string.Empty;

            Analytics = new GSAnalytics(this);
            Rating = new GSRating(this);
            inbox = new GSInbox(this);
        }

        /// <summary>
        /// Connects the backend, then loads this client's state, social id and config from the
        /// server.
        /// </summary>
        public void Connect(Action success, Action<string> failure)
        {
            // failure is handed to the backend as is, so a connection failure calls it without
            // sending login.
            backend.connect(() =>
            {
                Send("login", null, response =>
                {
                    object error;
                    // On an error reply only failure runs, and state, social id and config keep
                    // their previous values.
                    if (response.TryGetValue("error", out error))
                    {
                        failure((string)error);
                        return;
                    }

                    // Keys missing from the server's state are dropped, because the dictionary is
                    // cleared before the parsed entries are copied in.
                    state.Clear();
                    foreach (var entry in JSON.LaxParse<IDictionary<string, object>>((string)response["state"]))
                    {
                        state[entry.Key] = entry.Value;
                    }
                    SocialId = (string)response["socialId"];
                    // notify is false, so the login config does not raise OnConfigChange.
                    ReadConfig((string)response["config"], false);
                    // Runs only after state, SocialId and Config are all set.
                    success();
                });
            }, failure);
        }

        /// <summary>
        /// Sends an operation; onResponse receives the server's answer, which holds "error" on
        /// failure.
        /// </summary>
        internal void Send(string operation, IDictionary<string, object> parameters, Action<IDictionary<string, object>> onResponse)
        {
            var request = new Request(++lastRequestId, operation, parameters ?? new Dictionary<string, object>());
            // The callback is stored before sendRequest, so a response the backend delivers during
            // that call still finds it.
            pending[request.Id] = onResponse;
            backend.sendRequest(request);
        }

        public void onResponse(uint requestId, IDictionary<string, object> parameters)
        {
            Action<IDictionary<string, object>> callback;
            if (pending.TryGetValue(requestId, out callback))
            {
                // Removed before the callback runs, so a callback that sends new requests, or a
                // repeated response for this id, cannot call it a second time.
                pending.Remove(requestId);
                callback(parameters);
            }
        }

        public void onDisconnect()
        {
            // A disconnect goes through the same path as a status change and reports
            // backend.isConnected() at that moment.
            OnBackendConnectionStatusChange(backend, EventArgs.Empty);
        }

        private void OnBackendConnectionStatusChange(object sender, EventArgs args)
        {
            if (OnConnectionStatusChange != null)
            {
                OnConnectionStatusChange(this, new ConnectionStatusEventArgs { ConnectionAvailable = backend.isConnected() });
            }
        }

        /// <summary>
        /// A config that differs from the current one replaces it and, unless it is the first,
        /// raises OnConfigChange.
        /// </summary>
        private void ReadConfig(string text, bool notify)
        {
            // The comparison is by string content, so identical text is neither parsed again nor
            // reported.
            if (text == configText)
                return;

            configText = text;
            // Config now returns a new dictionary; references taken earlier keep the old values.
            config = JSON.LaxParse<IDictionary<string, object>>(text);
            // notify is true only for configs arriving in update replies.
            if (notify && OnConfigChange != null)
            {
                OnConfigChange(this, EventArgs.Empty);
            }
        }

        ////////////////////////////////////////////////////////////////////
        // Client IDs, config and state
        ////////////////////////////////////////////////////////////////////

        public string ClientId
        {
            get { return backend.ClientId; }
        }

        public IDictionary<string, object> Config
        {
            get { return config; }
        }

        public event EventHandler OnConfigChange;

        /// <summary>
        /// The live dictionary: changes made through it reach the server only on the next Update.
        /// </summary>
        public IDictionary<string, object> State
        {
            get { return state; }
        }

        /// <summary>
        /// Sends the state, the social id and the identifiers to the server, which keeps them.
        /// </summary>
        public void Update()
        {
            // While a send is in flight this only marks that another one is needed.
            if (updating)
            {
                updateRequested = true;
                return;
            }

            updating = true;
            // The state is serialized now and the identifiers are copied, so changes made before
            // the reply go out with the follow-up, not with this request.
            var parameters = new Dictionary<string, object>
            {
                { "state", JSON.Stringify(state) },
                { "socialId", SocialId },
                { "identifiers", new Dictionary<string, string>(identifiers) }
            };
            Send("update", parameters, response =>
            {
                // Cleared on every reply before the follow-up check, so the recursive Update below
                // sends instead of just marking again.
                updating = false;
                object newConfig;
                // A reply without "config" leaves the current config unchanged.
                if (response.TryGetValue("config", out newConfig))
                {
                    ReadConfig((string)newConfig, true);
                }
                if (updateRequested)
                {
                    updateRequested = false;
                    // For example, three Update calls during one flight produce a single extra
                    // send carrying the state as it is when this reply arrives.
                    Update();
                }
            });
        }

        public void SetIdentifier(string name, string value)
        {
            // Overwrites any earlier value; the server receives it with the next Update.
            identifiers[name] = value;
        }

        public string GetIdentifier(string name)
        {
            string value;
            // TryGetValue leaves value null when the name is unknown, so that is what is returned.
            identifiers.TryGetValue(name, out value);
            return value;
        }

        ////////////////////////////////////////////////////////////////////
        // Social Services
        ////////////////////////////////////////////////////////////////////

        public string SocialId { get; set; }

        public void SocialConnect(string network, string networkId, Action<bool> callback)
        {
            // The social calls throw NotSupportedException, IsSocialConnected is false and the
            // network properties return null.
            throw new NotSupportedException();
        }

        public void SocialSync(Action<bool> callback)
        {
            throw new NotSupportedException();
        }

        public void SocialDisconnect(Action<bool> callback)
        {
            throw new NotSupportedException();
        }

        public bool IsSocialConnected
        {
            get { return false; }
        }

        public string SocialNetwork
        {
            get { return null; }
        }

        public string SocialNetworkId
        {
            get { return null; }
        }

        public event EventHandler OnSocialConnect;
        public event EventHandler OnSocialDisconnect;

        ////////////////////////////////////////////////////////////////////
        // State of connection with platform
        ////////////////////////////////////////////////////////////////////

        public event EventHandler OnStateChange;
        public event EventHandler OnStateException;
        public event EventHandler OnStateFullUpdateRequested;
        public event EventHandler OnStorageLow;
        public event EventHandler OnStorageAvailable;
        public event EventHandler OnConnectionStatusChange;

        ////////////////////////////////////////////////////////////////////
        // Sub-interfaces
        ////////////////////////////////////////////////////////////////////

        public Analytics Analytics { get; private set; }

        public Rating Rating { get; private set; }

        public Inbox inbox { get; private set; }

        /// <summary>
        /// Returns null, like the other sub-interface properties below; only Analytics, Rating and
        /// inbox are built by this client.
        /// </summary>
        public Wallet Wallet
        {
            get { return null; }
        }

        public Persistence Persistence
        {
            get { return null; }
        }

        public IDictionary<string, object> cohort
        {
            get { return null; }
        }

        public CustomerRelationshipManager CRM
        {
            get { return null; }
        }

        public DLC DLC
        {
            get { return null; }
        }

        public QuestManager QuestManager
        {
            get { return null; }
        }

        public IdentityManager IdentityManager
        {
            get { return null; }
        }

        public ServerTime ServerTime
        {
            get { return null; }
        }

        public ServerEvents ServerEvents
        {
            get { return null; }
        }

        public ChatManager ChatManager
        {
            get { return null; }
        }

        public FriendManager FriendManager
        {
            get { return null; }
        }

        public ClanManager ClanManager
        {
            get { return null; }
        }

        public Gifting Gifting
        {
            get { return null; }
        }

        public PVPEventManager pvp
        {
            get { return null; }
        }

        ////////////////////////////////////////////////////////////////////
        // Operations, debugging, profiling and game events the game does not use
        ////////////////////////////////////////////////////////////////////

        public AsyncOpHandler AsyncOp(string name, IDictionary<string, object> data = null, AsyncOpCallback callback = null)
        {
            // AsyncOp, SyncOp and Debug throw NotSupportedException instead of reaching the
            // server.
            throw new NotSupportedException();
        }

        public void SyncOp(string name, IDictionary<string, object> data = null)
        {
            throw new NotSupportedException();
        }

        public object Debug(string flag, object val = null)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gauge, Counter and the benchmark calls accept their arguments and do nothing.
        /// </summary>
        public void Gauge(string name, object value)
        {
        }

        public void Counter(string name, float inc)
        {
        }

        public void StartBenchmark(string name)
        {
        }

        public void EndBenchmark(string name)
        {
        }

        public void RegisterGameEvent(string eventId, EventHandler callback)
        {
            // Registering and firing game events throw NotSupportedException.
            throw new NotSupportedException();
        }

        public void FireGameEvent(string eventId)
        {
            throw new NotSupportedException();
        }
    }
}
