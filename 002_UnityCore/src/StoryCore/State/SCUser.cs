/*
 * Root of the story app's user state. Setup builds stories and statistics from the gs.GS.Api state
 * with update-and-notify callbacks, and builds purchasables, notifications and ratings from the
 * user's own state. StateSyncObserver reads and clears stateSynced.
 */
using System.Collections.Generic;
using UnityCore.Model;
using UnityCore.Service.Event;
using UnityCore.Service.Popup;
using UnityCore.Service.Popup.Config;
using UnityCore.State;

namespace StoryCore.State
{
    public class SCUser : BaseUser, ISCUserStateService
    {
        const string STATE_SYNCED = "stateSynced";

        public SCUser() : base() { }

        public Stories stories { get; private set; }
        public Statistics statistics { get; private set; }
        public Purchasables purchasables { get; private set; }
        public Notifications notifications { get; private set; }
        public Ratings ratings { get; private set; }

        public bool stateSynced
        {
            get { return GetValue(STATE_SYNCED, false); }
            set { SetValue<bool>(STATE_SYNCED, value); }
        }

        public override void Setup(IDictionary<string, object> topLevelState)
        {
            base.Setup(topLevelState);

            // These handlers are assigned only here, so they stay null until Setup has run.
            stories = BuildStateHandlerWithCallback<Stories>(gs.GS.Api.State, UpdateAndNotifyListenersCallback);
            statistics = BuildStateHandlerWithCallback<Statistics>(gs.GS.Api.State, UpdateAndNotifyListenersCallback);
            purchasables = BuildStateHandler<Purchasables>();
            notifications = BuildStateHandler<Notifications>();
            ratings = BuildStateHandler<Ratings>();
        }

        public static SCUser Get()
        {
            // Returns null when the registered user service is not an SCUser.
            return UnityCore.GlobalState.Get<ISCUserStateService>() as SCUser;
        }
    }
}
