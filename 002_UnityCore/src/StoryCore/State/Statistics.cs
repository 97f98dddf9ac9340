/*
 * Keeps player counters and a Facebook-connected flag in persisted state, under the "statistics"
 * key. Each value reads as false or zero when it is absent. After the base class binds the state,
 * Setup subscribes to login and user-state-change events on the persistent event registry, but
 * only while the flag is still false. The first login sets the flag and removes both handlers. A
 * user state change removes them without setting the flag.
 */
using UnityCore;
using UnityCore.Model;
using UnityCore.Service.Event;
using UnityCore.Service.Facebook;
using UnityCore.State;

using StoryCore.Model;

namespace StoryCore.State
{
    public class Statistics : StateHandler
    {
        private const string CONNECTED_FACEBOOK = "connectedFacebook";
        private const string TOLLBOOTHS_REACHED = "tollboothsReached";
        private const string CHAPTERS_COMPLETED = "chaptersCompleted";
        private const string TICKETS_SPENT = "ticketsSpent";
        private const string GEMS_SPENT = "gemsSpent";

        public Statistics()
        {

        }

        public override string Key
        {
            get
            {
                return "statistics";
            }
        }

        public override void Setup(System.Collections.Generic.IDictionary<string, object> topLevelState)
        {
            base.Setup (topLevelState);
            // When the saved flag is already true, no handlers are added at all.
            if (!connectedFacebook) {
                EventRegistry persistentRegistry = GlobalState.Get<IEventService> ().Persistent;
                persistentRegistry.AddEventHandler<StartUserStateChangeEvent>(RemoveListeners);
                persistentRegistry.AddEventHandler<LoginEvent>(OnFacebookLogin);
            }
        }

        /// <summary>
        /// A missing key reads as false, and the setter stores the value through SetValue.
        /// </summary>
        public bool connectedFacebook {
            get {
                return GetValue<bool>(CONNECTED_FACEBOOK, false);
            }

            set {
                SetValue(CONNECTED_FACEBOOK, value);
            }
        }

        public long tollboothsReached {
            get {
                return GetValue<long>(TOLLBOOTHS_REACHED, 0L);
            }

            set {
                SetValue(TOLLBOOTHS_REACHED, value);
            }
        }

        public long chaptersCompleted {
            get {
                return GetValue<long>(CHAPTERS_COMPLETED, 0L);
            }

            set {
                SetValue(CHAPTERS_COMPLETED, value);
            }
        }

        public long ticketsSpent {
            get {
                return GetValue<long>(TICKETS_SPENT, 0L);
            }

            set {
                SetValue(TICKETS_SPENT, value);
            }
        }

        public long gemsSpent {
            get {
                return GetValue<long>(GEMS_SPENT, 0L);
            }

            set {
                SetValue(GEMS_SPENT, value);
            }
        }

        /// <summary>
        /// Records the connection before detaching, so later logins are no longer observed by this
        /// instance.
        /// </summary>
        private void OnFacebookLogin() {
            connectedFacebook = true;
            RemoveListeners ();
        }

        /// <summary>
        /// This method is also the StartUserStateChangeEvent handler, so switching users stops this
        /// instance listening and leaves the flag unchanged.
        /// </summary>
        private void RemoveListeners() {
            IEventService eventService = GlobalState.Get<IEventService>();
            eventService.RemoveEventHandler<StartUserStateChangeEvent>(RemoveListeners);
            eventService.RemoveEventHandler<LoginEvent>(OnFacebookLogin);
        }
    }
}
