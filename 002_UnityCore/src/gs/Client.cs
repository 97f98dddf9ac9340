/*
 * Central game-server client contract. It runs named operations through AsyncOp, which returns a
 * cancellable handler and may call back with a response dictionary, or through SyncOp, which
 * returns nothing. It exposes config, state and cohort dictionaries and manages a social network
 * connection. It raises connection, state and storage events as plain EventHandlers. It hands out
 * sub-services such as wallet, analytics, inbox, quests, chat, friends, clans, gifting, PvP and
 * rating, plus profiling calls, named game events and a parameterless Update.
 */
using System;
using System.Collections.Generic;
using gs.currency;
using gs.backend;
using gs.persist;
using gs.analytics;
using gs.async;
using gs.crm;
using gs.dlc;
using gs.quest;
using gs.inbox;
using gs.id;
using gs.chat;
using gs.servertime;
using gs.events;
using gs.friend;
using gs.clan;
using gs.gifting;
using gs.pvp;
using gs.rating;

namespace gs
{
    /// <summary>
    /// Kinds of rating vote: LIKE is 0 and RANGE is 1.
    /// </summary>
    public enum RatingVoteType
    {
        LIKE,
        RANGE
    }

    /// <summary>
    /// Every sub-service property is get-only, so callers cannot replace a sub-service through this
    /// interface.
    /// </summary>
    public interface Client
    {
        /// <summary>
        /// data and callback both default to null, so AsyncOp(name) alone is valid; calling Cancel
        /// on the returned handler stops the callback from being made with the response.
        /// </summary>
        AsyncOpHandler AsyncOp(string name, IDictionary<string, object> data = null, AsyncOpCallback callback = null);
        /// <summary>
        /// Unlike AsyncOp, this returns no handler and takes no callback; data defaults to null.
        /// </summary>
        void SyncOp(string name, IDictionary<string, object> data = null);

        ////////////////////////////////////////////////////////////////////
        // Client IDs
        ////////////////////////////////////////////////////////////////////

        String ClientId { get; }

        ////////////////////////////////////////////////////////////////////
        // Configuration
        ////////////////////////////////////////////////////////////////////

        IDictionary<String, Object> Config { get; }
        /// <summary>
        /// Uses a plain EventHandler, so handlers get no new values in the arguments and must read
        /// Config again.
        /// </summary>
        event EventHandler OnConfigChange;

        ////////////////////////////////////////////////////////////////////
        // State
        ////////////////////////////////////////////////////////////////////

        IDictionary<String, Object> State { get; }

        ////////////////////////////////////////////////////////////////////
        // Social Services
        ////////////////////////////////////////////////////////////////////

        void SocialConnect( string network, string networkId, Action<bool> callback);

        /// <summary>
        /// Like SocialConnect, the outcome comes back only as a bool through the callback.
        /// </summary>
        void SocialSync( Action< bool > callback);

        /// <summary>
        /// Takes only a callback; success or failure is reported as a bool.
        /// </summary>
        void SocialDisconnect( Action< bool > callback );

        /// <summary>
        /// Social connection state is read-only here, apart from SocialId.
        /// </summary>
        Boolean IsSocialConnected { get; }

        String SocialNetwork { get; }

        /// <summary>
        /// The only social property with a setter.
        /// </summary>
        string SocialId { get; set; }

        String SocialNetworkId { get; }

        /// <summary>
        /// Both social events use plain EventHandler, so they carry no details beyond EventArgs.
        /// </summary>
        event EventHandler OnSocialConnect;
        event EventHandler OnSocialDisconnect;

        ////////////////////////////////////////////////////////////////////
        // State of connection with platform (deprecated - to be replaced with connectionStatus sub-interface)
        ////////////////////////////////////////////////////////////////////

        event EventHandler OnStateChange;
        /// <summary>
        /// These events also use EventHandler, so listeners get no details in the arguments and
        /// must query the client for the current state.
        /// </summary>
        event EventHandler OnStateException;
        event EventHandler OnStateFullUpdateRequested;
        /// <summary>
        /// Low storage and available storage are separate events, not one event with a flag.
        /// </summary>
        event EventHandler OnStorageLow;
        event EventHandler OnStorageAvailable;
        /// <summary>
        /// Backend also declares an event named OnConnectionStatusChange.
        /// </summary>
        event EventHandler OnConnectionStatusChange;

        ////////////////////////////////////////////////////////////////////
        // Debug settings (deprecated - to be replaced with debugging API)
        ////////////////////////////////////////////////////////////////////

        object Debug( string flag, object val = null);

        ////////////////////////////////////////////////////////////////////
        // Wallet sub-interface
        ////////////////////////////////////////////////////////////////////

        Wallet Wallet { get; }

        ////////////////////////////////////////////////////////////////////
        // Client Persistence sub-interface (deprecated - replaced with new persist features)
        ////////////////////////////////////////////////////////////////////

        Persistence Persistence { get; }

        ////////////////////////////////////////////////////////////////////
        // Analytics sub-interface
        ////////////////////////////////////////////////////////////////////

        Analytics Analytics { get; }

        ////////////////////////////////////////////////////////////////////
        // Cohort sub-interface
        ////////////////////////////////////////////////////////////////////

        IDictionary<String, Object> cohort { get; }

        ////////////////////////////////////////////////////////////////////
        //smart Customer Relationship Mananagement
        ////////////////////////////////////////////////////////////////////
        CustomerRelationshipManager CRM { get; }

        ////////////////////////////////////////////////////////////////////
        // DLC sub-interface
        ////////////////////////////////////////////////////////////////////

        DLC DLC { get; }

        ////////////////////////////////////////////////////////////////////
        // Quest sub-interface
        ////////////////////////////////////////////////////////////////////

        QuestManager QuestManager { get; }

        ////////////////////////////////////////////////////////////////////
        // Inbox sub-interface
        ////////////////////////////////////////////////////////////////////

        Inbox inbox { get; }

        ////////////////////////////////////////////////////////////////////
        // Identity sub-interface
        ////////////////////////////////////////////////////////////////////

        IdentityManager IdentityManager { get; }

        ////////////////////////////////////////////////////////////////////
        // ServerTime sub-interface
        ////////////////////////////////////////////////////////////////////

        ServerTime ServerTime { get; }

        ////////////////////////////////////////////////////////////////////
        // ServerEvents sub-interface
        ////////////////////////////////////////////////////////////////////

        ServerEvents ServerEvents { get; }

        ////////////////////////////////////////////////////////////////////
        // ChatManager sub-interface
        ////////////////////////////////////////////////////////////////////

        ChatManager ChatManager { get; }

        ////////////////////////////////////////////////////////////////////
        // FriendManager sub-interface
        ////////////////////////////////////////////////////////////////////

        FriendManager FriendManager { get; }

        ////////////////////////////////////////////////////////////////////
        // Clan Manager sub-interface
        ////////////////////////////////////////////////////////////////////

        ClanManager ClanManager { get; }

        ////////////////////////////////////////////////////////////////////
        // Gifting sub-interface
        ////////////////////////////////////////////////////////////////////

        Gifting Gifting { get; }

        /// <summary>
        /// Exposes the PVPEventManager sub-service under a lower-case property name.
        /// </summary>
        PVPEventManager pvp { get; }

        /// <summary>
        /// Rating sub-service from gs.rating.
        /// </summary>
        Rating Rating { get; }

        ////////////////////////////////////////////////////////////////////
        // Adhoc login
        ////////////////////////////////////////////////////////////////////
        void SetIdentifier( string name, string value);
        /// <summary>
        /// Identifier reads and writes are both keyed by a string name.
        /// </summary>
        string GetIdentifier( string name);

        /////////////////////////
        // Update function
        /////////////////////////

        void Update();

        /////////////////////////
        // Profiling
        /////////////////////////

        void Gauge( string name, object value);
        /// <summary>
        /// Counter takes a float increment, while Gauge accepts any object value.
        /// </summary>
        void Counter( string name, float inc);
        /// <summary>
        /// Both benchmark calls take only a name string.
        /// </summary>
        void StartBenchmark( string name);
        void EndBenchmark( string name);

        /////////////////////////
        // Game Events
        /////////////////////////

        void RegisterGameEvent(string eventId, EventHandler callback);
        /// <summary>
        /// Takes only an event id; the callbacks given to RegisterGameEvent are plain
        /// EventHandlers.
        /// </summary>
        void FireGameEvent(string eventId);
    }
}
