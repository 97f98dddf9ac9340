/*
 * Declares the contract for a PvP event service: a user id with a change event, and per-event
 * calls that take a success callback receiving a dictionary and a failure callback receiving an
 * APIError.
 */
using System;
using System.Collections.Generic;

namespace gs.pvp {

    public interface PVPEventManager{

        event EventHandler OnUserIdChange;
        string UserId { get; }

        IDictionary<string, object> getEvents(Action<IDictionary<string,object >> success, Action<APIError> failure );

        IDictionary<string, object> getGroup(string eventId, Action<IDictionary<string,object>  >success, Action<APIError> failure);

        IDictionary<string, object> updateScore(string eventId, Action<IDictionary<string,object>  >success, Action<APIError> failure);

        /// <summary>
        /// Marked Obsolete, so callers compiling against it get a warning; calculateReward and
        /// ackReward below share its signature.
        /// </summary>
        [Obsolete]
        void claimReward(string eventId, Action<IDictionary<string,object>  >success, Action<APIError> failure);

        void calculateReward(string eventId, Action<IDictionary<string,object>  >success, Action<APIError> failure);

        void ackReward(string eventId, Action<IDictionary<string,object>  >success, Action<APIError> failure);
    }
}
